/*
 * Scores a candidate position by how close its distance to the nearest live enemy comes to
 * desiredDistance. The nearest enemy is picked by squared ground-plane distance from the AI
 * player, not from the candidate. As a result, every candidate in one pass is measured against the
 * same enemy.
 */
using UnityEngine;
using UnityEngine.Analytics;


using Apex.AI;
using Apex.Serialization;

namespace FurFight.AI
{
    public class PositionProximityToNearestEnemy : OptionScorerBase<Vector3>
    {
        [ApexSerialization(defaultValue = 100.0f)]
        private float maxScore = 100.0f;

        [ApexSerialization]
        private float desiredDistance = 3.0f;

        [ApexSerialization(defaultValue = 2.0f)]
        private float factor = 2.0f;

        public override float Score(IAIContext context, Vector3 position)
        {
            // if we don't have anything, don't bother.
            PlayerContext aiContext = context as PlayerContext;
            if (aiContext.enemyStatuses.Count == 0)
            {
                return 0.0f;
            }

            // get distances to each enemy, find the nearest one
            float nearestDistance = float.MaxValue;
            Vector3 nearestEnemy = Vector3.zero;
            for (int i = 0; i < aiContext.enemyStatuses.Count; ++i)
            {
                if (aiContext.enemyStatuses[i] != null)
                {
                    PlayerStatus enemy = aiContext.enemyStatuses[i];
                    Vector2 enemyPosition = new Vector2(enemy.transform.localPosition.x, enemy.transform.localPosition.z);
                    float distance = (aiContext.playerPosition - enemyPosition).sqrMagnitude;
                    // The squared distance is used only to order enemies. Dead enemies are passed
                    // over even when they are nearest.
                    if (distance < nearestDistance && !enemy.isDead)
                    {
                        nearestDistance = distance;
                        // The full 3D position is kept, so the candidate distance below includes
                        // height.
                        nearestEnemy = enemy.transform.localPosition;
                    }
                }
            }

            // With no live enemy every position scores 0, as with no enemies at all.
            if (nearestDistance == float.MaxValue)
            {
                return 0.0f;
            }

            // perform an optimal distance score with that distance
            float distScore = (position - nearestEnemy).magnitude;
            // The factor is applied twice. With the defaults 100, 3 and 2, a position 5 units from
            // the enemy gives distToTarget 4 and a score of (100 - 4) * 2 = 192; at exactly 3
            // units it scores 200.
            float distToTarget = Mathf.Abs(desiredDistance - distScore) * factor;
            float score = (maxScore - distToTarget) * factor;
            // The score is not clamped: beyond 53 units from the enemy it drops below 0.
            return score;
        }
    }
}
