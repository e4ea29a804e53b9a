/*
 * Adds uniform noise between -randomFactor and randomFactor to each candidate, ignoring the
 * context, so that near-equal positions trade places unpredictably.
 */
using UnityEngine;

using Apex.AI;
using Apex.Serialization;

namespace FurFight.AI
{
    public class PositionRandomElement : OptionScorerBase<Vector3>
    {
        [ApexSerialization]
        private float randomFactor = 100.0f;

        public override float Score(IAIContext context, Vector3 position)
        {
            return Random.Range(-randomFactor, randomFactor);
        }
    }
}
