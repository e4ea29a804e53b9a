/*
 * Rebuilds powerupLocations from every active object tagged Powerup. Each position is flattened to
 * height 0, so the powerup scorers measure distances against ground points.
 */
using UnityEngine;

using Apex.AI;
using Apex.Serialization;

namespace FurFight.AI
{
    public class ScanForPowerups : ActionBase
    {
        /// <summary>
        /// Executed by Apex Utility AI when action is run.
        /// </summary>
        /// <param name="context">The evaluation context Apex Utility AI provides.</param>
        public override void Execute(IAIContext context)
        {
            PlayerContext aiContext = context as PlayerContext;

            GameObject[] possilbePowerups = GameObject.FindGameObjectsWithTag("Powerup");
            // Cleared before refilling, so powerups that were taken or deactivated drop out of the
            // next scoring pass.
            aiContext.powerupLocations.Clear();
            for (int i = 0; i < possilbePowerups.Length; ++i)
            {
                if(possilbePowerups[i].activeSelf)
                {
                    Vector3 location = new Vector3(   possilbePowerups[i].transform.localPosition.x, 0, 
                                                      possilbePowerups[i].transform.localPosition.z);


                    aiContext.powerupLocations.Add(location);
                }
            }
        }
    }
}
