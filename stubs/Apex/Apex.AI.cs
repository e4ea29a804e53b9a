// Stand-in for Apex Utility AI: the scorer and action bases, a qualifier selector (the AI), and the registry giving an AI by id.
using System;
using System.Collections.Generic;
using System.IO;
using Apex.Serialization;

namespace Apex.AI
{
    public interface IAIContext { }

    public abstract class ContextualScorerBase
    {
        [ApexSerialization] public float score;
        public abstract float Score(IAIContext context);
    }

    public abstract class OptionScorerBase<T>
    {
        public abstract float Score(IAIContext context, T option);
    }

    public abstract class ActionBase
    {
        public abstract void Execute(IAIContext context);
    }

    public struct ScoredOption<T>
    {
        public T option;
        public float score;
    }

    // An action choosing among options: each option's score is the sum of the option scorers.
    public abstract class ActionWithOptions<T> : ActionBase
    {
        [ApexSerialization] public List<OptionScorerBase<T>> scorers = new List<OptionScorerBase<T>>();

        public float Score(IAIContext context, T option)
        {
            float sum = 0f;
            foreach (var s in scorers) sum += s.Score(context, option);
            return sum;
        }

        // The first highest-scoring option; default(T) for none.
        public T GetBest(IAIContext context, IList<T> options)
        {
            T best = default(T);
            float bestScore = float.NegativeInfinity;
            foreach (var o in options)
            {
                float s = Score(context, o);
                if (s > bestScore) { bestScore = s; best = o; }
            }
            return best;
        }
    }

    // Runs its actions in order.
    public class CompositeAction : ActionBase
    {
        [ApexSerialization] public List<ActionBase> actions = new List<ActionBase>();
        public override void Execute(IAIContext context) { foreach (var a in actions) a.Execute(context); }
    }

    // Sums its scorers (all of them, in order: some scorers set context state others read).
    public class Qualifier
    {
        [ApexSerialization] public string name;
        [ApexSerialization] public float threshold;
        [ApexSerialization] public List<ContextualScorerBase> scorers = new List<ContextualScorerBase>();
        [ApexSerialization] public ActionBase action;

        public float Score(IAIContext context)
        {
            float sum = 0f;
            foreach (var s in scorers) sum += s.Score(context);
            return sum;
        }
    }

    // The AI: the highest-scoring qualifier above its threshold runs its action (ties: the earlier one), else the default action.
    public class UtilityAI
    {
        [ApexSerialization] public Guid id;
        [ApexSerialization] public string name;
        [ApexSerialization] public List<Qualifier> qualifiers = new List<Qualifier>();
        [ApexSerialization] public ActionBase defaultAction;

        public ActionBase Select(IAIContext context)
        {
            ActionBase chosen = defaultAction;
            float best = float.NegativeInfinity;
            foreach (var q in qualifiers)
            {
                float s = q.Score(context);
                if (s > q.threshold && s > best) { best = s; chosen = q.action; }
            }
            return chosen;
        }

        public void Execute(IAIContext context)
        {
            ActionBase a = Select(context);
            if (a != null) a.Execute(context);
        }

    }

    // The registry: every AppContext.BaseDirectory/AI/*.json, loaded on first use. One instance per AI, shared by all agents (state lives in the context).
    public static class AIManager
    {
        private static Dictionary<Guid, UtilityAI> _ais;

        public static UtilityAI GetAI(Guid id)
        {
            if (_ais == null)
            {
                var ais = new Dictionary<Guid, UtilityAI>();
                string dir = Path.Combine(AppContext.BaseDirectory, "AI");
                if (Directory.Exists(dir))
                    foreach (string file in Directory.GetFiles(dir, "*.json"))
                    {
                        var ai = AISerializer.Load<UtilityAI>(File.ReadAllText(file));
                        ais[ai.id] = ai;
                    }
                _ais = ais;
            }
            UtilityAI found;
            return _ais.TryGetValue(id, out found) ? found : null;
        }
    }
}
