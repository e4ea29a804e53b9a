// Stand-in for Unity's engine: GameObject (components, activity, tags, Find, messages).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool activeSelfField = true, asset, keep;
        public bool isStatic { get; set; }
        string _tag = "Untagged";
        /// <summary>
        /// Any non-null string is accepted as a tag here, and null becomes Untagged. Unity throws a
        /// UnityException when the tag is not defined in the tag manager.
        /// </summary>
        public string tag { get => _tag; set => _tag = value ?? "Untagged"; }

        internal GameObject(string name, bool bare)
        {
            _name = name ?? "";
            asset = Engine.assetMode;
            if (!asset) Engine.objects.Add(this);
        }
        public GameObject(string name) : this(name, (Type[])null) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            bool rect = components != null && components.Contains(typeof(RectTransform));
            tr = rect ? new RectTransform() : new Transform();
            tr.go = this; comps.Add(tr);
            if (components != null)
                foreach (var t in components) if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }

        public GameObject gameObject => this;
        public Transform transform => tr;
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy
        {
            get { for (var t = tr; t != null; t = t._parent) if (!t.go.activeSelfField) return false; return !destroyed; }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value || destroyed) return;
            activeSelfField = value;
            if (asset) return;
            foreach (var c in Walk(this, true).SelectMany(g => g.comps).ToArray()) Engine.Refresh(c);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (destroyed) return null;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            if (type == typeof(Transform)) return tr;
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            if (c is RectTransform rt && !(tr is RectTransform))
            {
                var old = tr;
                rt.lp = old.lp; rt.lr = old.lr; rt.ls = old.ls; rt._parent = old._parent;
                if (old._parent != null) old._parent.kids[old._parent.kids.IndexOf(old)] = rt;
                foreach (var k in old.kids) { k._parent = rt; rt.kids.Add(k); }
                comps[0] = rt; tr = rt; old.destroyed = true;
                return rt;
            }
            comps.Add(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => comps.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();

        internal static IEnumerable<GameObject> Walk(GameObject g, bool includeInactive)
        {
            if (g.destroyed || (!includeInactive && !g.activeSelfField)) yield break;
            yield return g;
            foreach (var k in g.tr.kids.ToArray())
                foreach (var x in Walk(k.go, includeInactive)) yield return x;
        }
        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            foreach (var g in Walk(this, includeInactive)) { var c = g.GetComponent(type); if (c != null) return c; }
            return null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return new Component[0];
            return Walk(this, includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (var t = tr; t != null; t = t._parent)
                if (t.go.activeInHierarchy && t.go.GetComponent(typeof(T)) is Component c) return (T)(object)c;
            return default;
        }

        // Unity's SendMessage with DontRequireReceiver, for the engine's own messages: no script calls it.
        internal void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            foreach (var c in comps.ToArray())
                if (c is MonoBehaviour mb && !c.destroyed) Engine.Message(mb, methodName, value);
        }

        // ---- find ----
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains('/'))
            {
                var path = name.TrimStart('/');
                int i = path.IndexOf('/');
                string first = i < 0 ? path : path.Substring(0, i);
                foreach (var g in Engine.objects.ToArray())
                    if (!g.destroyed && g.tr._parent == null && g._name == first && g.activeInHierarchy)
                    {
                        if (i < 0) return g;
                        var t = g.tr.Find(path.Substring(i + 1));
                        if (t != null && t.go.activeInHierarchy) return t.go;
                    }
                return null;
            }
            foreach (var g in Engine.objects.ToArray())
                if (!g.destroyed && g._name == name && g.activeInHierarchy) return g;
            return null;
        }
        /// <summary>
        /// A tag that no object carries gives an empty array here. Unity throws a UnityException
        /// when the tag is not defined in the tag manager.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(g => !g.destroyed && g._tag == tag && g.activeInHierarchy).ToArray();
    }
}
