// Stand-in for Apex Utility AI: the debug visualizer base for an ActionWithOptions' options (no scene holds one here).
using System.Collections.Generic;
using UnityEngine;

namespace Apex.AI.Visualization
{
    public abstract class ActionWithOptionsVisualizerComponent<TAction, TOption> : MonoBehaviour where TAction : ActionWithOptions<TOption>
    {
        protected abstract IList<TOption> GetOptions(IAIContext context);
        protected virtual void DrawGUI(IList<ScoredOption<TOption>> data) { }
        protected virtual void DrawGizmos(IList<ScoredOption<TOption>> data) { }
    }
}
