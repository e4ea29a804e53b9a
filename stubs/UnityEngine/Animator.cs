// Stand-in for Unity's engine: Animator parameters and host-registered clip events (no state machine is evaluated).
using System;
using System.Collections.Generic;

namespace UnityEngine
{

    public class Animator : Behaviour
    {
        [Serializable] public class ClipEvent { public string trigger, message; public float delay; }
        internal List<ClipEvent> clipEvents = new List<ClipEvent>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly Dictionary<string, int> plays = new Dictionary<string, int>();
        public float speed { get; set; } = 1f;

        public void AddClipEvent(string trigger, string message, float delay) => clipEvents.Add(new ClipEvent { trigger = trigger, message = message, delay = delay });

        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void ResetTrigger(string name) => parameters.Remove(name);
        public void SetTrigger(string name)
        {
            parameters[name] = true;
            if (!isActiveAndEnabled) return;
            // Triggering again restarts the clip: events still pending from the last start are dropped.
            int start = plays[name] = (plays.TryGetValue(name, out int n) ? n : 0) + 1;
            foreach (var e in clipEvents.ToArray())
                if (e.trigger == name)
                {
                    var msg = e.message;
                    Engine.After(e.delay, () => { if (this && isActiveAndEnabled && plays[name] == start) gameObject.SendMessage(msg, SendMessageOptions.DontRequireReceiver); });
                }
        }
        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime) { }
        public void Stop() { }
    }
}
