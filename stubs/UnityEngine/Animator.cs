// Stand-in for Unity's engine: Animator with host-registered clip events run by triggers (no state machine is evaluated;
// float and bool parameters are not kept, nothing reads them).
using System;
using System.Collections.Generic;

namespace UnityEngine
{

    public class Animator : Behaviour
    {
        [Serializable] public class ClipEvent { public string trigger, message; public float delay; }
        internal List<ClipEvent> clipEvents = new List<ClipEvent>();
        readonly Dictionary<string, int> plays = new Dictionary<string, int>();
        public float speed { get; set; } = 1f;

        public void AddClipEvent(string trigger, string message, float delay) => clipEvents.Add(new ClipEvent { trigger = trigger, message = message, delay = delay });

        public void SetFloat(string name, float value) { }
        public void SetBool(string name, bool value) { }
        public void SetTrigger(string name)
        {
            if (!isActiveAndEnabled) return;
            // Triggering again restarts the clip: events still pending from the last start are dropped.
            int start = plays[name] = (plays.TryGetValue(name, out int n) ? n : 0) + 1;
            foreach (var e in clipEvents.ToArray())
                if (e.trigger == name)
                {
                    var msg = e.message;
                    Engine.After(e.delay, () => { if (!destroyed && isActiveAndEnabled && plays[name] == start) gameObject.SendMessage(msg); });
                }
        }
        public void Play(string stateName, int layer) { }
        public void Stop() { }
    }
}
