/*
 * Holds the state that the Utility AI scorers and actions share for one AI player. It keeps the
 * controlling player and two of its components, and derives ground-plane positions from them. It
 * also owns lists that the scan actions clear and refill and that the scorers read. The
 * constructor fetches the components from the controller, so they must sit on the same GameObject.
 */
using UnityEngine;

using UnityEngine.Analytics;

using System.Collections.Generic;

using Apex.AI;

namespace FurFight.AI
{
    public class PlayerContext : IAIContext
    {
        public PlayerContext(PlayerAIController player)
        {
            this.player = player;
            this.playerStatus = player.GetComponent<PlayerStatus>();
            this.playerAbilities = player.GetComponent<PlayerAbilities>();

            enemyStatuses = new List<PlayerStatus>();
            powerupLocations = new List<Vector3>();
            sampledPositions = new List<Vector3>();
        }

        public PlayerAIController player { get; private set; }

        public PlayerStatus playerStatus { get; private set; }
        public PlayerAbilities playerAbilities { get; private set; }

        /// <summary>
        /// Maps world X and Z to Vector2 x and y; callers that need 3D put y back as Z.
        /// </summary>
        public Vector2 playerPosition { get { return new Vector2(player.transform.localPosition.x, player.transform.localPosition.z); } }
        public Vector3 playerPositionVec3 { get { return player.transform.localPosition; } }

        public int AIDifficulty { get { return (int)player.AIDifficulty; } }

        public List<PlayerStatus> enemyStatuses { get; private set; }
        /// <summary>
        /// Set by AbilitiesEnemyInRange when an enemy is within range, and read to aim abilities.
        /// </summary>
        public PlayerStatus currentTarget { get; set; }
        /// <summary>
        /// With no target this is a zero vector, so aim computed from it points from the player
        /// toward the origin.
        /// </summary>
        public Vector2 currentTargetPosition { get { return currentTarget == null ? Vector2.zero : new Vector2(currentTarget.transform.localPosition.x, currentTarget.transform.localPosition.z); } }

        public List<Vector3> powerupLocations { get; private set; }

        public List<Vector3> sampledPositions { get; private set; }
    }
}
