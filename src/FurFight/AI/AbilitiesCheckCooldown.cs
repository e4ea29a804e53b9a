using UnityEngine;
using UnityEngine.Analytics;


using Apex.AI;
using Apex.Serialization;

namespace FurFight.AI
{
    /// <summary>
    /// Returns the configured score when the ability is ready. Id 0 is basic, 1 is special and 2 is
    /// the held powerup. Any other id scores 0.
    /// </summary>
    public class AbilitiesCheckCooldown : ContextualScorerBase
    {
        [ApexSerialization]
        private int abilityId;

        /// <summary>Evaluate the utility of desired ability and return a score between 0 and 1 based on whether it is ready to use.</summary>
        /// <param name="context">The current UtilityAI context.</param>
        /// <returns>
        /// A value between 0 and 1 representing the normalized score.
        /// </returns>
        public override float Score(IAIContext context)
        {
            PlayerContext aiContext = context as PlayerContext;

            switch(abilityId)
            {
                // Basic ability cooldown check, if off, return configured score
                case 0:
                    if (aiContext.playerAbilities._basicAbility.isOffCooldown)
                        return score;
                    break;

                // Special ability cooldown check, if off, return configured score
                case 1:
                    if (aiContext.playerAbilities._specialAbility.isOffCooldown)
                        return score;
                    break;

                // Powerup ability cooldown check, if off, return configured score
                case 2:
                    // -1 means no powerup is held. It is checked first because it would be used as
                    // an index below.
                    if (aiContext.playerAbilities.currentPowerup == -1)
                        return 0.0f;

                    // currentPowerup must lie within the bounds of _powerups.
                    if (aiContext.playerAbilities._powerups[aiContext.playerAbilities.currentPowerup].isOffCooldown)
                        return score;
                    break;
            }

            // Else, return 0 on failed check
            return 0.0f;
        }
    }
}
