using UnityEngine;

using Apex.AI;
using Apex.Serialization;

namespace FurFight.AI
{
    public class AbilitiesUseAbility : ActionBase
    {
        [ApexSerialization]
        private int abilityId;

        [ApexSerialization]
        private float randomAimFactor = 2.0f;

        [ApexSerialization]
        private float randomDecisionFactor = 50.0f;

        /// <summary>
        /// Executed by Apex Utility AI when action is run.
        /// </summary>
        /// <param name="context">The evaluation context Apex Utility AI provides.</param>
        public override void Execute(IAIContext context)
        {
            PlayerContext aiContext = context as PlayerContext;

            // Calculate aim vector
            Vector2 aim = aiContext.currentTargetPosition - aiContext.playerPosition;
            // With no current target the target position is zero, so the aim points toward the
            // world origin.
            aim = aim.normalized;

            // Add variation to the aim vector based off a random value
            Vector2 randomAim = Random.insideUnitCircle;
            // The offset has length 1/randomAimFactor. With the default 2.0 it is 0.5, which tilts
            // the unit aim by up to about 30 degrees before it is normalized again.
            randomAim = randomAim.normalized / randomAimFactor;
            aim += randomAim;
            aim = aim.normalized;

            // Fire abilities
            switch (abilityId)
            {
                // Basic Ability
                case 0:
                    // The integer Range returns 0 to 99, so with the default 50 the ability fires
                    // on 49 of every 100 runs.
                    if (Random.Range(0, 100) > randomDecisionFactor)
                        aiContext.player.doBasicAction = true;
                    break;

                // Special Ability
                case 1:
                    if (Random.Range(0, 100) > randomDecisionFactor)
                        aiContext.player.doSpecialAction = true;
                    break;
            }

            // Aim is written on every run, even when no ability was triggered.
            aiContext.player.aimVector = aim;
        }
    }
}
