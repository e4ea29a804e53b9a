// Stand-in for Unity's engine: coroutine and yield instruction types.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Next, Time, Fixed }
        internal MonoBehaviour owner;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Wait wait;
        internal float until;
        internal int frame;

        internal bool Ready(Wait phase)
        {
            if (done) return false;
            switch (wait)
            {
                case Wait.Next: return phase == Wait.Next && frame < Time.frameCount;
                case Wait.Time: return phase == Wait.Next && frame < Time.frameCount && Time.Reached(until);
                default: return phase == Wait.Fixed && frame < Time.frameCount;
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
                frame = Time.frameCount;
                switch (y)
                {
                    case null: wait = Wait.Next; return;
                    case WaitForSeconds s: wait = Wait.Time; until = Time.time + s.seconds; return;
                    case WaitForFixedUpdate _: wait = Wait.Fixed; return;
                    case IEnumerator e: stack.Push(e); continue;
                    // Any other yielded object, a Coroutine among them, waits just one frame here;
                    // in Unity, yielding a Coroutine suspends the caller until that coroutine has
                    // finished.
                    default: wait = Wait.Next; return;
                }
            }
        }
    }
}
