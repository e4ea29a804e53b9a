/*
 * Returns the configured score while at least one scanned enemy is alive, and 0 otherwise. It
 * reads the list that ScanForEnemies fills and never refreshes that list itself.
 */
using UnityEngine;
using UnityEngine.Analytics;

using Apex.AI;
using Apex.Serialization;

namespace FurFight.AI
{
    public class HasEnemies : ContextualScorerBase
    {
        public override float Score(IAIContext context)
        {
            PlayerContext aiContext = context as PlayerContext;

            for (int i = 0; i < aiContext.enemyStatuses.Count; ++i)
            {
                // Null entries are skipped, including players destroyed since the last scan.
                if (aiContext.enemyStatuses[i] != null && !aiContext.enemyStatuses[i].isDead)
                    return score;
            }

            return 0.0f;
        }
    }
}
