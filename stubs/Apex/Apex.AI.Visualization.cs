// Stand-in for Apex Utility AI: the debug visualizer scoring an ActionWithOptions' options on its bot's context.
using System.Collections.Generic;
using Apex.AI.Components;
using UnityEngine;

namespace Apex.AI.Visualization
{
    // Finds the first TAction in the AIs of this GameObject's UtilityAIComponent, scores GetOptions(context) with it,
    // and hands the scored list to DrawGUI (from OnGUI) and DrawGizmos (from OnDrawGizmos).
    public abstract class ActionWithOptionsVisualizerComponent<TAction, TOption> : MonoBehaviour where TAction : ActionWithOptions<TOption>
    {
        private readonly List<ScoredOption<TOption>> _data = new List<ScoredOption<TOption>>();

        protected abstract IList<TOption> GetOptions(IAIContext context);
        protected virtual void DrawGUI(IList<ScoredOption<TOption>> data) { }
        protected virtual void DrawGizmos(IList<ScoredOption<TOption>> data) { }

        private bool Refresh()
        {
            var component = GetComponent<UtilityAIComponent>();
            var provider = GetComponent<IContextProvider>();
            if (component == null || provider == null) return false;
            foreach (UtilityAI ai in component.ais)
            {
                if (ai == null) continue;
                foreach (ActionBase a in ai.AllActions())
                {
                    if (!(a is TAction action)) continue;
                    IAIContext context = provider.GetContext(ai.id);
                    IList<TOption> options = context == null ? null : GetOptions(context);
                    if (options == null) return false;
                    action.GetAllScores(context, options, _data);
                    return true;
                }
            }
            return false;
        }

        protected virtual void OnGUI() { if (Refresh()) DrawGUI(_data); }
        protected virtual void OnDrawGizmos() { if (Refresh()) DrawGizmos(_data); }
    }
}
