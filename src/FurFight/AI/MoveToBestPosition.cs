using UnityEngine;

using Apex.AI;
using Apex.Serialization;

namespace FurFight.AI
{
    public class MoveToBestPosition : ActionWithOptions<Vector3>
    {
        /// <summary>
        /// Executed by Apex Utility AI when action is run.
        /// </summary>
        /// <param name="context">The evaluation context Apex Utility AI provides.</param>
        public override void Execute(IAIContext context)
        {
            PlayerContext aiContext = context as PlayerContext;

            // Scores each position collected by ScanForPositions with this action's option
            // scorers. The scan must run earlier so the list is current.
            Vector3 bestPosition = GetBest(context, aiContext.sampledPositions);
            aiContext.player.UpdateMovementDestination(bestPosition);
        }
    }
}
