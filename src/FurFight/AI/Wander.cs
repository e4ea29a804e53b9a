using UnityEngine;

using UnityEngine.Analytics;


using Apex.AI;
using Apex.Serialization;

namespace FurFight.AI
{
    public class Wander : ActionBase
    {
        /// <summary>
        /// Executed by Apex Utility AI when action is run.
        /// </summary>
        /// <param name="context">The evaluation context Apex Utility AI provides.</param>
        public override void Execute(IAIContext context)
        {
            PlayerContext aiContext = context as PlayerContext;

            // Picks a point in the square from -20 to 20 on x and z around the world origin, not
            // around the bot.
            aiContext.player.UpdateMovementDestination(new Vector3(Random.Range(-20.0f, 20.0f), 0, Random.Range(-20.0f, 20.0f)));
        }
    }
}
