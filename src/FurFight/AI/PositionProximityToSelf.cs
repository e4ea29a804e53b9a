/*
 * Prefers candidates near the AI player by scoring minus the 3D distance times factor. For
 * example, 4 units away with factor 1 scores -4.
 */
using UnityEngine;
using UnityEngine.Analytics;


using Apex.AI;
using Apex.Serialization;

namespace FurFight.AI
{
    public class PositionProximityToSelf : OptionScorerBase<Vector3>
    {
        [ApexSerialization(defaultValue = 1.0f)]
        public float factor = 1.0f;

        public override float Score(IAIContext context, Vector3 position)
        {
            PlayerContext aiContext = context as PlayerContext;

            float distance = -(position - aiContext.playerPositionVec3).magnitude;

            return distance * factor;
        }
    }
}
