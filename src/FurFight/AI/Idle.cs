using UnityEngine;

using Apex.AI;
using Apex.Serialization;

namespace FurFight.AI
{
    /// <summary>
    /// Does nothing, so the bot keeps whatever destination the NavMeshAgent already has.
    /// </summary>
    public class Idle : ActionBase
    {
        /// <summary>
        /// Executed by Apex Utility AI when action is run.
        /// </summary>
        /// <param name="context">The evaluation context Apex Utility AI provides.</param>
        public override void Execute(IAIContext context) {}
    }
}
