// Stand-in for Unity's engine: the host-facing entry (frame loop, scenes, prefabs, input, queued callbacks) and lifecycle internals.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static string persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-standin");
        public static bool echo = true;
        public static readonly List<string> log = new List<string>();
        public static readonly List<Exception> exceptions = new List<Exception>();
        public static event Action Resetting;
        public static event Action FrameEnd;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Component> pending = new List<Component>();
        internal static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(float due, Action act)> timers = new List<(float, Action)>();
        static readonly List<(int frame, Action act)> posts = new List<(int, Action)>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<string> buildList = new List<string>();
        internal static string sceneToLoad;
        internal static int defer;
        internal static bool assetMode;

        // ---------------- host-facing ----------------
        public static void Reset()
        {
            foreach (var g in objects.ToArray()) if (!g.destroyed && g.tr._parent == null) DestroyNow(g);
            foreach (var p in prefabs.Values) foreach (var g in GameObject.Walk(p, true).ToList()) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); destroyQueue.Clear(); pending.Clear(); startQueue.Clear(); routines.Clear();
            timers.Clear(); posts.Clear(); prefabs.Clear(); scenes.Clear(); buildList.Clear();
            sceneToLoad = null; defer = 0; assetMode = false;
            SceneManager.active = default;
            Time.Reset(); Input.Reset(); PlayerPrefs.Unload(); Physics.Clear(); NavMesh.Reset();
            log.Clear(); exceptions.Clear();
            Resetting?.Invoke();
        }
        public static void SetBuildList(params string[] sceneNames) { buildList.Clear(); buildList.AddRange(sceneNames); }
        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static GameObject RegisterPrefab(string resourcesPath, Action<GameObject> build)
        {
            bool was = assetMode; assetMode = true;
            GameObject root;
            try
            {
                root = new GameObject(resourcesPath.Substring(resourcesPath.LastIndexOf('/') + 1));
                try { build?.Invoke(root); } catch (Exception e) { Debug.LogException(e); }
            }
            finally { assetMode = was; }
            return prefabs[resourcesPath] = root;
        }
        public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Frame(); }
        public static void Post(Action callback) => posts.Add((Time.frameCount + 1, callback));
        public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused);
        /// <summary>
        /// Only PlayerPrefs are saved here and no OnApplicationQuit message is sent, whereas Unity
        /// sends OnApplicationQuit to scripts and also writes preferences to disk on quit.
        /// </summary>
        public static void Quit() => PlayerPrefs.Save();

        public static void PressKey(KeyCode k) { Post(() => Input.Press(k, true)); posts.Add((Time.frameCount + 2, () => Input.Press(k, false))); }
        public static void TouchDown(int fingerId, Vector2 pos) => Post(() => Input.Touch(fingerId, pos, TouchPhase.Began));
        public static void TouchMove(int fingerId, Vector2 pos) => Post(() => Input.Touch(fingerId, pos, TouchPhase.Moved));
        public static void TouchUp(int fingerId) => Post(() => Input.Touch(fingerId, null, TouchPhase.Ended));

        // ---------------- frame ----------------
        static void Frame()
        {
            // Each frame here runs exactly one FixedUpdate and one physics step, while Unity runs
            // as many fixed steps as the elapsed real time calls for, possibly none.
            Time.Advance();
            Input.NewFrame();
            foreach (var p in posts.Where(p => p.frame <= Time.frameCount).ToList()) { posts.Remove(p); Safe(p.act); }
            RunStarts();
            foreach (var b in behaviours.ToArray()) if (b.live && b.started) Call(b, Info(b).FixedUpdate);
            Physics.Simulate();
            RunRoutines(Coroutine.Wait.Fixed);
            RunStarts();
            MouseEvents();
            foreach (var b in behaviours.ToArray()) if (b.live && b.started) Call(b, Info(b).Update);
            NavMesh.Tick();
            foreach (var t in timers.Where(t => Time.Reached(t.due)).ToList()) { timers.Remove(t); Safe(t.act); }
            RunRoutines(Coroutine.Wait.Next);
            foreach (var b in behaviours.ToArray()) if (b.live && b.started) Call(b, Info(b).LateUpdate);
            // OnGUI is called once per frame here; Unity calls it at least twice per frame, once
            // for each GUI event such as Layout and Repaint.
            foreach (var b in behaviours.ToArray()) if (b.live) Call(b, Info(b).OnGUI);
            Safe(() => FrameEnd?.Invoke());
            for (int guard = 0; destroyQueue.Count > 0 && guard < 100; guard++)
            {
                var q = destroyQueue.ToArray(); destroyQueue.Clear();
                foreach (var o in q) DestroyNow(o);
            }
            if (sceneToLoad != null) { var s = sceneToLoad; sceneToLoad = null; LoadNow(s); }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            routines.RemoveAll(c => c.done);
        }

        // OnMouseOver and OnMouseDown (the two the scripts have) on the collider under the mouse, seen from Camera.main
        static void MouseEvents()
        {
            if (!behaviours.Exists(b => b.live && Info(b).mouse)) return;
            var cam = Camera.main;
            if (cam == null) return;
            var m = Input.mousePosition;
            var from = cam.transform.position;
            if (!Physics.Raycast(from, cam.ScreenToWorldPoint(new Vector3(m.x, m.y, 1f)) - from, out var hit)) return;
            var now = hit.collider.gameObject;
            now.SendMessage("OnMouseOver");
            if (Input.GetMouseButtonDown(0)) now.SendMessage("OnMouseDown");
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                var q = startQueue.ToArray(); startQueue.Clear();
                foreach (var b in q)
                    if (!b.destroyed && b.live && !b.started) { b.started = true; Call(b, Info(b).Start); }
            }
        }
        static void RunRoutines(Coroutine.Wait phase)
        {
            foreach (var c in routines.ToArray()) if (c.Ready(phase)) c.Advance();
        }
        internal static void After(float seconds, Action a) => timers.Add((Time.time + seconds, a));
        static void Safe(Action a) { try { a?.Invoke(); } catch (Exception e) { Debug.LogException(e); } }

        // ---------------- scenes ----------------
        internal static void LoadNow(string name)
        {
            var build = scenes[name];   // SceneManager.LoadScene checked it
            foreach (var g in objects.ToArray()) if (!g.destroyed && g.tr._parent == null && !g.keep) DestroyNow(g);
            objects.RemoveAll(g => g.destroyed);
            SceneManager.active = new Scene(name, buildList.IndexOf(name));
            defer++;
            try { build?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
            finally { defer--; }
            Flush();
            int index = SceneManager.active.buildIndex;
            foreach (var b in behaviours.ToArray())
                if (b.live && Info(b).OnLevelWasLoaded is MethodInfo m) Call(b, m, index);
        }

        // ---------------- lifecycle ----------------
        internal static void Added(Component c)
        {
            if (c.go.asset) return;
            c.Attached();
            Refresh(c);
        }
        internal static void Flush()
        {
            if (defer > 0) return;
            while (pending.Count > 0)
            {
                var q = pending.ToArray(); pending.Clear();
                foreach (var c in q) if (!c.destroyed) Refresh(c);
            }
        }
        internal static void Refresh(Component c)
        {
            if (!(c is MonoBehaviour b) || c.destroyed || c.go == null || c.go.asset) return;
            if (defer > 0 && !b.awoken) { if (!pending.Contains(c)) pending.Add(c); return; }
            bool active = c.go.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true; behaviours.Add(b);
                Call(b, Info(b).Awake);
                if (b.destroyed) return;
                active = c.go.activeInHierarchy;
            }
            bool want = active && b.enabledSelf && b.awoken;
            if (want != b.live)
            {
                b.live = want;
                if (want) { if (!b.started) startQueue.Add(b); Call(b, Info(b).OnEnable); }
                else Call(b, Info(b).OnDisable);
            }
            if (!active) StopRoutines(b, r => true);
        }
        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject g)
            {
                var all = GameObject.Walk(g, true).ToList();
                foreach (var x in all) foreach (var c in x.comps.ToArray()) Teardown(c);
                g.tr._parent?.kids.Remove(g.tr);
                foreach (var x in all) { x.destroyed = true; foreach (var c in x.comps) { c.destroyed = true; } }
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                Teardown(c); c.go.comps.Remove(c); c.destroyed = true;
            }
            else o.destroyed = true;
        }
        static void Teardown(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            var mi = Info(b);
            // Destruction here calls OnDisable and stops coroutines but never sends OnDestroy,
            // which Unity calls on each awakened MonoBehaviour it destroys.
            if (b.live) { b.live = false; Call(b, mi.OnDisable); }
            StopRoutines(b, r => true);
        }

        // ---------------- coroutines ----------------
        internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator e, string method)
        {
            if (e == null) { Debug.LogError("Coroutine couldn't be started: routine is null"); return null; }
            if (mb.destroyed || mb.go.asset || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, method = method };
            co.stack.Push(e);
            routines.Add(co);
            co.Advance();
            return co;
        }
        internal static void StopRoutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (var c in routines) if (!c.done && ReferenceEquals(c.owner, mb) && which(c)) c.done = true;
        }

        // ---------------- messages ----------------
        internal sealed class MsgInfo
        {
            readonly Type type;
            readonly Dictionary<string, MethodInfo> found = new Dictionary<string, MethodInfo>();
            public bool mouse;
            public MethodInfo Awake, Start, Update, FixedUpdate, LateUpdate, OnEnable, OnDisable, OnGUI, OnLevelWasLoaded;
            public MsgInfo(Type t)
            {
                type = t;
                Awake = Find("Awake"); Start = Find("Start"); Update = Find("Update"); FixedUpdate = Find("FixedUpdate");
                LateUpdate = Find("LateUpdate"); OnEnable = Find("OnEnable"); OnDisable = Find("OnDisable");
                OnGUI = Find("OnGUI"); OnLevelWasLoaded = Find("OnLevelWasLoaded");
                mouse = Find("OnMouseDown") != null || Find("OnMouseOver") != null;
            }
            public MethodInfo Find(string name)
            {
                if (name == null) return null;
                if (found.TryGetValue(name, out var m)) return m;
                for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                         .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                return found[name] = m;
            }
        }
        static readonly Dictionary<Type, MsgInfo> infos = new Dictionary<Type, MsgInfo>();
        internal static MsgInfo Info(MonoBehaviour b) => b.info ??= Info(b.GetType());
        internal static MsgInfo Info(Type t)
        {
            if (!infos.TryGetValue(t, out var i)) infos[t] = i = new MsgInfo(t);
            return i;
        }
        internal static void Call(MonoBehaviour b, MethodInfo m, object arg = null)
        {
            if (m == null) return;
            try
            {
                var r = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
                // Any message called this way that returns an IEnumerator is run as a coroutine,
                // Awake and Update included, while Unity does this only for Start and some event
                // messages.
                if (r is IEnumerator e && !b.destroyed && b.go.activeInHierarchy) StartRoutine(b, e, m.Name);
            }
            catch (TargetInvocationException x) { Debug.LogException(x.InnerException ?? x); }
            catch (Exception x) { Debug.LogException(x); }
        }
        internal static bool Message(MonoBehaviour b, string name, object arg)
        {
            var m = Info(b).Find(name);
            if (m == null) return false;
            Call(b, m, arg);
            return true;
        }
        internal static void Broadcast(string name, object arg)
        {
            foreach (var b in behaviours.ToArray()) if (!b.destroyed && b.live) Message(b, name, arg);
        }
    }
}
