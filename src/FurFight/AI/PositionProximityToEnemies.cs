using UnityEngine;
using UnityEngine.Analytics;


using Apex.AI;
using Apex.Serialization;

namespace FurFight.AI
{
    public class PositionProximityToEnemies : OptionScorerBase<Vector3>
    {
        [ApexSerialization]
        private float desiredDistance = 5.0f;

        [ApexSerialization(defaultValue = 1.0f)]
        private float factor = 1.0f;

        public override float Score(IAIContext context, Vector3 position)
        {
            // if we don't have anything, don't bother.
            PlayerContext aiContext = context as PlayerContext;
            // An empty enemy list scores 0 for every position.
            if (aiContext.enemyStatuses.Count == 0)
            {
                return 0.0f;
            }

            // get distances to each enemy, perform an optimal distance score with that distance
            float score = 0.0f;
            for (int i = 0; i < aiContext.enemyStatuses.Count; ++i)
            {
                if (aiContext.enemyStatuses[i] != null)
                {
                    PlayerStatus enemy = aiContext.enemyStatuses[i];
                    float distance = (position - enemy.transform.localPosition).magnitude;
                    // Each enemy adds up to desiredDistance times factor, falling linearly to 0 at
                    // distances 0 and twice desiredDistance. For example, with 5 a distance of 3
                    // adds 3. Dead enemies count too.
                    score += Mathf.Max(0f, (desiredDistance - Mathf.Abs(desiredDistance - distance)) * factor);
                }
            }

            return score;
        }
    }
}
