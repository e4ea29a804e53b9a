/*
 * Draws debug views of the scores MoveToBestPosition gives each sampled position. Apex calls
 * GetOptions to fetch the candidates and passes the scored results to the two draw methods.
 * DrawGUI puts a label over each position's screen point, coloured by the sign of its score.
 * DrawGizmos draws a sphere at each position, coloured by its score relative to the lowest and
 * highest scores in the set.
 */
using UnityEngine;

using System.Collections.Generic;

using Apex.AI;
using Apex.AI.Visualization;

namespace FurFight.AI
{
    public sealed class PlayerPositionScoreVisualizer : ActionWithOptionsVisualizerComponent<MoveToBestPosition, Vector3>
    {
        protected override IList<Vector3> GetOptions(IAIContext context)
        {
            PlayerContext aiContext = context as PlayerContext;

            return aiContext.sampledPositions;
        }

        protected override void DrawGUI(IList<ScoredOption<Vector3>> data)
        {
            Camera cam = Camera.main;
            if (cam == null)
            {
                return;
            }

            foreach (ScoredOption<Vector3> d in data)
            {
                float score = d.score;
                Vector3 pos = cam.WorldToScreenPoint(d.option);
                // WorldToScreenPoint counts y from the bottom of the screen while GUI counts from
                // the top, so y is flipped.
                pos.y = Screen.height - pos.y;
                if (score < 0f)
                {
                    GUI.color = Color.red;
                }
                else if (score == 0f)
                {
                    GUI.color = Color.black;
                }
                else
                {
                    GUI.color = Color.green;
                }

                // F0 rounds to a whole number, so a score of 0.4 reads 0 yet is coloured green.
                GUIContent scoreLabel = new GUIContent(score.ToString("F0"));
                Vector2 size = new GUIStyle(GUI.skin.label).CalcSize(scoreLabel);
                GUI.Label(new Rect(pos.x, pos.y, size.x, size.y), scoreLabel);
            }
        }

        protected override void DrawGizmos(IList<ScoredOption<Vector3>> data)
        {
            // Two passes: the first finds the score range, and the second colours each sphere by
            // its offset from the minimum.
            float maxScore = float.NegativeInfinity;
            float minScore = float.PositiveInfinity;

            foreach (ScoredOption<Vector3> d in data)
            {
                float score = d.score;
                if (score > maxScore)
                {
                    maxScore = score;
                }

                if (score < minScore)
                {
                    minScore = score;
                }
            }

            float relMax = maxScore - minScore;
            foreach (ScoredOption<Vector3> d in data)
            {
                Vector3 pos = d.option;
                float score = d.score;

                float relScore = score - minScore;
                Gizmos.color = GetColor(relScore, relMax);
                Gizmos.DrawSphere(pos, 0.25f);
            }
        }

        private static Color GetColor(float score, float maxScore)
        {
            // A range of 0, when all scores are equal, paints every sphere green.
            if (maxScore <= 0f)
            {
                return Color.green;
            }

            // The top-scoring position is drawn in opaque cyan so it stands out from the
            // translucent gradient.
            if (score == maxScore)
            {
                return Color.cyan;
            }

            // f runs from 0 at the lowest score to 1 at the highest; for example, a range of 10
            // and an offset of 5 give f = 0.5.
            float f = score / maxScore;

            // The result is half red and half green at 0.5, with alpha 0.2.
            return new Color(1f - f, f, 0f, 0.2f);
        }
    }
}
