// Stand-in for Unity's engine: Animator parameters and host-registered clip events (no state machine is evaluated).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        [Serializable] public class ClipEvent { public string trigger, message; public float delay; }
        internal List<ClipEvent> clipEvents = new List<ClipEvent>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void AddClipEvent(string trigger, string message, float delay) => clipEvents.Add(new ClipEvent { trigger = trigger, message = message, delay = delay });

        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => parameters[name] = value;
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
            foreach (var e in clipEvents.ToArray())
                if (e.trigger == name)
                {
                    var msg = e.message;
                    Engine.After(e.delay, () => { if (this && isActiveAndEnabled) gameObject.SendMessage(msg, SendMessageOptions.DontRequireReceiver); });
                }
        }
        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime) { }
        public void CrossFade(string stateName, float transitionDuration) => Play(stateName);
        public void Stop() { }
        public void Rebind() => parameters.Clear();
    }
}
