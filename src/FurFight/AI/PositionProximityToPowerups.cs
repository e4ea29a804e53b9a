using UnityEngine;
using UnityEngine.Analytics;


using Apex.AI;
using Apex.Serialization;

namespace FurFight.AI
{
    public class PositionProximityToPowerups : OptionScorerBase<Vector3>
    {
        [ApexSerialization]
        private float maxScore = 10.0f;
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

            // get distances to each powerup, sum the total score
            // The further away the powerups are, the lower the overall score is
            float score = 0.0f;
            for (int i = 0; i < aiContext.powerupLocations.Count; ++i)
            {
                float distance = (aiContext.powerupLocations[i] - position).sqrMagnitude;
                // Each powerup adds maxScore minus the squared distance, times factor, unclamped.
                // With 10, any powerup beyond about 3.16 units lowers the total.
                score += ((maxScore) - distance) * factor;
            }

            return score;
        }
    }
}
