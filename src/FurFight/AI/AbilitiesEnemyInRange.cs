using UnityEngine;
using UnityEngine.Analytics;

using Apex.AI;
using Apex.Serialization;

namespace FurFight.AI
{
    public class AbilitiesEnemyInRange : ContextualScorerBase
    {
        [ApexSerialization]
        private float abilityRange = 5.0f;

        /// <summary>Evaluate the utility of desired ability and return a score between 0 and 1 based on attack range.</summary>
        /// <param name="context">The current UtilityAI context.</param>
        /// <returns>
        /// A value between 0 and 1 representing the normalized score.
        /// </returns>
        public override float Score(IAIContext context)
        {
            PlayerContext aiContext = context as PlayerContext;

            // The first live enemy in list order within range becomes the target, not necessarily
            // the nearest.
            for (int i = 0; i < aiContext.enemyStatuses.Count; ++i)
            {
                if(aiContext.enemyStatuses[i] != null && !aiContext.enemyStatuses[i].isDead)
                {
                    // Squared distances avoid a square root. Range 5 is compared against 25.
                    float enemyDistance = (aiContext.enemyStatuses[i].transform.localPosition - aiContext.playerPositionVec3).sqrMagnitude;
                    if (enemyDistance <= abilityRange * abilityRange)
                    {
                        // Side effect: the aim and line-of-sight checks use this target. When no
                        // enemy is in range, the previous target is left as it was.
                        aiContext.currentTarget = aiContext.enemyStatuses[i];
                        return score;
                    }
                }
            }

            return 0.0f;
        }
    }
}
