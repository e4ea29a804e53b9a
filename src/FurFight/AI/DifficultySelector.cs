/*
 * Gives this qualifier its configured score only when the AI player's difficulty matches the one
 * chosen here; any other difficulty scores 0.
 */
using UnityEngine;
using UnityEngine.Analytics;

using Apex.AI;
using Apex.Serialization;

namespace FurFight.AI
{
    public class DifficultySelector : ContextualScorerBase
    {
        public enum AIDifficulties { Easy, Medium, Hard };

        [ApexSerialization]
        public AIDifficulties AIDifficulty;

        public override float Score(IAIContext context)
        {
            PlayerContext aiContext = context as PlayerContext;

            // The comparison is by integer value, so this enum's order must match the order of the
            // difficulty enum on PlayerAIController.
            if (aiContext.AIDifficulty == (int)AIDifficulty)
                return score;

            return 0.0f;
        }
    }
}
