using UnityEngine;

using Apex.AI;
using Apex.Serialization;

namespace FurFight.AI
{
    public class AbilitiesUsePowerup : ActionBase
    {
        /// <summary>
        /// Executed by Apex Utility AI when action is run.
        /// </summary>
        /// <param name="context">The evaluation context Apex Utility AI provides.</param>
        public override void Execute(IAIContext context)
        {
            PlayerContext aiContext = context as PlayerContext;

            // A currentPowerup of -1, or any value above 3, matches no case, so nothing is
            // triggered. The flag is cleared after the controller's next FixedUpdate.
            switch (aiContext.playerAbilities.currentPowerup)
            {
                // Smoke
                case 0:
                    aiContext.player.doPowerupAction = true;
                    break;

                // Mirage
                case 1:
                    aiContext.player.doPowerupAction = true;
                    break;

                // Shadow Cloak
                case 2:
                    aiContext.player.doPowerupAction = true;
                    break;

                // Healing
                case 3:
                    // Healing is held back until health is 50 or lower. The other powerups fire
                    // whenever this action runs.
                    if(aiContext.playerStatus.health <= 50.0f)
                        aiContext.player.doPowerupAction = true;
                    break;
            }
        }
    }
}
