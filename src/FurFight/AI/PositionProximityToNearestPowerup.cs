using UnityEngine;
using UnityEngine.Analytics;


using Apex.AI;
using Apex.Serialization;

namespace FurFight.AI
{
    public class PositionProximityToNearestPowerup : OptionScorerBase<Vector3>
    {
        [ApexSerialization]
        private float maxScore = 100.0f;

        [ApexSerialization]
        private float factor = 1.0f;

        public override float Score(IAIContext context, Vector3 position)
        {
            // if we don't have anything, don't bother.
            PlayerContext aiContext = context as PlayerContext;
            // With no powerups, every position scores 0.
            if (aiContext.powerupLocations.Count == 0)
            {
                return 0.0f;
            }

            // get distances to each powerup, find the nearest one
            float nearestDistance = float.MaxValue;
            for (int i = 0; i < aiContext.powerupLocations.Count; ++i)
            {
                // Squared distance.
                float distance = (aiContext.powerupLocations[i] - position).sqrMagnitude;
                if (distance < nearestDistance)
                {
                    nearestDistance = distance;
                }
            }

            // perform an optimal distance score with that distance
            float score = Mathf.Max(0f, (maxScore - nearestDistance) * factor);
            return score;
        }
    }
}
