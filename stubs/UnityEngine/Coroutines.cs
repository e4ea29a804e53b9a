// Stand-in for Unity's engine: coroutine and yield instruction types.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction { readonly Func<bool> f; public WaitUntil(Func<bool> predicate) { f = predicate; } public override bool keepWaiting => !f(); }
    public sealed class WaitWhile : CustomYieldInstruction { readonly Func<bool> f; public WaitWhile(Func<bool> predicate) { f = predicate; } public override bool keepWaiting => f(); }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress => isDone ? 1f : 0.9f;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Next, Time, Fixed, End, Routine, Custom }
        internal MonoBehaviour owner;
        internal string method;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Wait wait;
        internal float until;
        internal int frame;
        internal Coroutine child;
        internal CustomYieldInstruction custom;
        internal AsyncOperation op;

        internal bool Ready(Wait phase)
        {
            if (done) return false;
            switch (wait)
            {
                case Wait.Next: return phase == Wait.Next && frame < Time.frameCount && (op == null || op.isDone);
                case Wait.Time: return phase == Wait.Next && frame < Time.frameCount && Time.Reached(until);
                case Wait.Fixed: return phase == Wait.Fixed && frame < Time.frameCount;
                case Wait.End: return phase == Wait.End;
                case Wait.Routine: return child.done;
                default:
                    if (phase != Wait.Next || frame >= Time.frameCount) return false;
                    try { return !custom.keepWaiting; } catch (Exception e) { Debug.LogException(e); done = true; return false; }
            }
        }

        // runs the routine until it yields something that waits
        internal void Advance()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (done) return;
                if (!moved) { stack.Pop(); if (stack.Count == 0) { done = true; return; } continue; }
                var y = top.Current;
                frame = Time.frameCount; op = null;
                switch (y)
                {
                    case null: wait = Wait.Next; return;
                    case WaitForSeconds s: wait = Wait.Time; until = Time.time + s.seconds; return;
                    case WaitForFixedUpdate _: wait = Wait.Fixed; return;
                    case WaitForEndOfFrame _: wait = Wait.End; return;
                    case Coroutine c: if (c.done) continue; wait = Wait.Routine; child = c; return;
                    case CustomYieldInstruction ci: if (!ci.keepWaiting) continue; wait = Wait.Custom; custom = ci; return;
                    case IEnumerator e: stack.Push(e); continue;
                    case AsyncOperation ao: wait = Wait.Next; op = ao; return;
                    default: wait = Wait.Next; return;
                }
            }
        }
    }
}
