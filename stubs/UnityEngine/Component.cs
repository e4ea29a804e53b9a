// Stand-in for Unity's engine: Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        public string tag => go.tag;

        internal virtual void Attached() { }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool enabledSelf = true;
        public bool enabled
        {
            get => enabledSelf;
            set { if (enabledSelf == value) return; enabledSelf = value; if (!destroyed) Engine.Refresh(this); }
        }
        public bool isActiveAndEnabled => enabledSelf && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;
        internal Engine.MsgInfo info;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.Info(GetType()).Find(methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator e;
            try { e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[1]); }
            catch (System.Reflection.TargetInvocationException x) { Debug.LogException(x.InnerException ?? x); return null; }
            return Engine.StartRoutine(this, e, methodName);
        }
        public void StopCoroutine(string methodName) => Engine.StopRoutines(this, c => c.method == methodName);

        public void Invoke(string methodName, float time)
        {
            if (Engine.Info(GetType()).Find(methodName) == null) { Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called."); return; }
            Engine.After(time, () => { if (!destroyed) Engine.Message(this, methodName, null); });
        }
    }
}
