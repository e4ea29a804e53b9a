/*
 * Fills sampledPositions with a square grid of NavMesh points centred on the AI player; these are
 * the candidates MoveToBestPosition scores.
 */
using UnityEngine;
using UnityEngine.Analytics;


using Apex.AI;
using Apex.Serialization;

namespace FurFight.AI
{
    public class ScanForPositions : ActionBase
    {
        [ApexSerialization]
        public float scanRange;

        [ApexSerialization]
        public float numberOfScans;

        /// <summary>
        /// For example, a range of 10 with 10 scans gives a spacing of 1, so x and z each run from
        /// -5 to 5, giving up to 11 by 11 points.
        /// </summary>
        private float scanDensity { get { return scanRange / numberOfScans; } }

        /// <summary>
        /// Executed by Apex Utility AI when action is run.
        /// </summary>
        /// <param name="context">The evaluation context Apex Utility AI provides.</param>
        public override void Execute(IAIContext context)
        {
            PlayerContext aiContext = context as PlayerContext;

            Vector3 playerPos = aiContext.playerPositionVec3;

            float halfRange = scanRange / 2.0f;
            // Cleared first so that positions from an earlier scan around an old location are not
            // scored again.
            aiContext.sampledPositions.Clear();
            for (float x = -halfRange; x <= halfRange; x += scanDensity)
            {
                for (float z = -halfRange; z <= halfRange; z += scanDensity)
                {
                    // Height is set to 0, and the sample snaps to the nearest NavMesh point within
                    // the radius.
                    Vector3 position = new Vector3(playerPos.x + x, 0, playerPos.z + z);

                    NavMeshHit hit;
                    // Searching only half the spacing keeps each hit near its own grid cell. Cells
                    // with no NavMesh that close are dropped, so the list can be shorter than the
                    // grid.
                    float searchRadius = (0.5f * scanDensity);
                    if (NavMesh.SamplePosition(position, out hit, searchRadius, NavMesh.AllAreas))
                    {
                        aiContext.sampledPositions.Add(hit.position);
                    }
                }
            }
        }
    }
}
