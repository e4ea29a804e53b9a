using UnityEngine;
using UnityEngine.Analytics;


using Apex.AI;
using Apex.Serialization;

namespace FurFight.AI
{
    public class AbilitiesEnemyInLineOfSight : ContextualScorerBase
    {
        [ApexSerialization]
        private float abilityRange = 5.0f;

        /// <summary>
        /// Only colliders on layers in this mask can be hit or block the ray.
        /// </summary>
        private LayerMask _abilityLayerMask = 513;

        /// <summary>Evaluate the utility of desired ability and return a score between 0 and 1 based on attack range.</summary>
        /// <param name="context">The current UtilityAI context.</param>
        /// <returns>
        /// A value between 0 and 1 representing the normalized score.
        /// </returns>
        public override float Score(IAIContext context)
        {
            PlayerContext aiContext = context as PlayerContext;

            // Relies on currentTarget set by AbilitiesEnemyInRange. A target left over from
            // earlier is still used.
            if(aiContext.currentTarget != null)
            {
                RaycastHit info;
                // Both ends sit at y 1, whatever the actual heights are.
                Vector3 from = new Vector3(aiContext.playerPosition.x, 1, aiContext.playerPosition.y);
                Vector3 to = new Vector3(aiContext.currentTargetPosition.x, 1, aiContext.currentTargetPosition.y);
                // Length is capped at abilityRange, so farther targets score 0 even when visible.
                // A ray starting inside the bot's own collider does not hit it.
                bool hit = Physics.Raycast(from, to - from, out info, abilityRange, _abilityLayerMask);
                // The first hit must be tagged Player. Anything nearer on the masked layers blocks
                // the shot.
                if (hit && info.transform.tag == "Player")
                    return score;
            }

            return 0.0f;
        }
    }
}
