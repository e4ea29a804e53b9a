 /*
  * Rebuilds the context's enemy list from every active object tagged Player, leaving out the AI's
  * own PlayerStatus.
  */
 using UnityEngine;
using Apex.AI;

namespace FurFight.AI
{
    public class ScanForEnemies : ActionBase
    {
        public override void Execute(IAIContext context)
        {
            PlayerContext aiContext = context as PlayerContext;

            // Get everything that could be an enemy
            GameObject[] possibleEnemies = GameObject.FindGameObjectsWithTag("Player");

            // Sort through the results and remove itself
            aiContext.enemyStatuses.Clear();
            for(int i = 0; i < possibleEnemies.Length; ++i)
            {
                PlayerStatus tempStatus = possibleEnemies[i].GetComponent<PlayerStatus>();
                // Matching is by PlayerStatus component, so a tagged object without one adds a
                // null entry, which the scorers skip.
                if(aiContext.playerStatus != tempStatus)
                    aiContext.enemyStatuses.Add(possibleEnemies[i].GetComponent<PlayerStatus>());
            }
        }
    }
}
