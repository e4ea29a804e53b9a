// Stand-in for Unity's engine: UnityEngine.Object (identity, null-equality when destroyed, Instantiate deep copy, Destroy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{

    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        internal string _name = "";

        public string name
        {
            get => this is Component c && !ReferenceEquals(c.go, null) ? c.go._name : _name;
            set { if (this is Component c && !ReferenceEquals(c.go, null)) c.go._name = value; else _name = value; }
        }
        public override int GetHashCode() => id;
        public override bool Equals(object o) => o is Object ob ? this == ob : o == null && destroyed;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) { bool an = Dead(a), bn = Dead(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);

        // ---- Instantiate ----
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, null);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, position, rotation);

        // ---- Destroy ----
        public static void Destroy(Object obj) { if (!Dead(obj)) Engine.destroyQueue.Add(obj); }
        public static void DestroyObject(Object obj) => Destroy(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.go;
            // The root of the hierarchy is marked to be kept, whatever object in it is passed;
            // Unity keeps only a root GameObject and ignores a child with a warning.
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => FindAll(typeof(T)).Cast<T>().ToArray();
        public static Object FindObjectOfType(Type type) => FindAll(type).FirstOrDefault();
        static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                // When the type is Object, or any other type a GameObject can be assigned to, only
                // GameObjects are yielded and their components are skipped; Unity's
                // FindObjectsOfType(typeof(Object)) returns components as well.
                if (type.IsAssignableFrom(typeof(GameObject))) { yield return go; continue; }
                foreach (var c in go.comps)
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
    }

    // Deep copy of a hierarchy for Instantiate: references into the copied hierarchy are remapped.
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(object) };
        static readonly object Keep = new object();

        static FieldInfo[] Fields(Type t, bool skipEngine)
        {
            if (fieldCache.TryGetValue(t, out var f)) return f;
            var list = new List<FieldInfo>();
            // Every instance field not marked NonSerialized is gathered, private ones included, so
            // Instantiate copies private state too; Unity copies only serialized fields, meaning
            // public ones or those marked SerializeField.
            for (var x = t; x != null && !(skipEngine ? engineBases.Contains(x) : x == typeof(object)); x = x.BaseType)
                foreach (var fi in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!fi.IsNotSerialized) list.Add(fi);
            return fieldCache[t] = list.ToArray();
        }

        public static Object Clone(Object original, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            // Only a GameObject or a Component can be copied, and any other Object fails this cast
            // with an InvalidCastException; Unity also instantiates other Objects such as a
            // ScriptableObject.
            GameObject srcRoot = original as GameObject ?? ((Component)original).go;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            Engine.defer++;
            GameObject root;
            try
            {
                root = CopyObject(srcRoot, null, map, pairs);
                root._name = srcRoot._name + "(Clone)";
                foreach (var (src, dst) in pairs)
                {
                    if (src is Transform st)
                    {
                        var dt = (Transform)dst; dt.lp = st.lp; dt.lr = st.lr; dt.ls = st.ls;
                    }
                    if (src is Behaviour sb) ((Behaviour)dst).enabledSelf = sb.enabledSelf;
                    CopyFields(src, dst, Fields(src.GetType(), true), map);
                }
                foreach (var (_, dst) in pairs) Engine.Added(dst);
                if (pos != null) { root.transform.position = pos.Value; root.transform.rotation = rot.Value; }
            }
            finally { Engine.defer--; }
            Engine.Flush();
            return map[original] as Object;
        }

        static GameObject CopyObject(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src._name, true);
            go.activeSelfField = src.activeSelfField; go.tag = src.tag; go.isStatic = src.isStatic;
            map[src] = go;
            foreach (var c in src.comps)
            {
                if (c.destroyed) continue;
                var d = (Component)Activator.CreateInstance(c.GetType(), true);
                d.go = go;
                if (d is Transform dt) go.tr = dt;
                go.comps.Add(d);
                map[c] = d;
                pairs.Add((c, d));
            }
            if (parent != null) { go.tr._parent = parent; parent.kids.Add(go.tr); }
            foreach (var k in src.tr.kids.ToArray())
                if (!k.destroyed) CopyObject(k.go, go.tr, map, pairs);
            return go;
        }

        static void CopyFields(object src, object dst, FieldInfo[] fields, Dictionary<object, object> map)
        {
            foreach (var f in fields)
            {
                if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                var v = Value(f.GetValue(src), map);
                if (v != Keep) f.SetValue(dst, v);
            }
        }

        static object Value(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string || v is Type) return v;
            if (v is Delegate) return Keep;   // runtime listeners are not copied, as in Unity
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) { var e = Value(a.GetValue(i), map); na.SetValue(e == Keep ? null : e, i); }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in (IList)v) { var x = Value(e, map); nl.Add(x == Keep ? null : x); }
                return nl;
            }
            var ns = t.Namespace ?? "";
            if ((t.Attributes & TypeAttributes.Serializable) != 0 && !ns.StartsWith("System"))
            {
                object c;
                try { c = Activator.CreateInstance(t, true); } catch { c = RuntimeHelpers.GetUninitializedObject(t); }
                map[v] = c;
                foreach (var f in Fields(t, false))
                {
                    var x = Value(f.GetValue(v), map);
                    if (x != Keep) f.SetValue(c, x);
                }
                return c;
            }
            return Keep;
        }
    }
}
