// Stand-in for Unity's engine: Input (keys, mouse, axes, touches) fed by the host through Engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> downAt = new Dictionary<KeyCode, int>(), upAt = new Dictionary<KeyCode, int>();
        static readonly List<Touch> touchList = new List<Touch>();
        internal static Vector2 mousePos;
        public static Vector3 mousePosition => mousePos;

        internal static void Reset() { held.Clear(); downAt.Clear(); upAt.Clear(); touchList.Clear(); mousePos = Vector2.zero; }
        internal static void NewFrame()
        {
            touchList.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < touchList.Count; i++) { var t = touchList[i]; t.phase = TouchPhase.Stationary; touchList[i] = t; }
        }
        internal static void Press(KeyCode k, bool down)
        {
            if (down == held.Contains(k)) return;
            if (down) { held.Add(k); downAt[k] = Time.frameCount; } else { held.Remove(k); upAt[k] = Time.frameCount; }
        }
        internal static void Touch(int id, Vector2? pos, TouchPhase phase)
        {
            int i = touchList.FindIndex(x => x.fingerId == id);
            if (phase == TouchPhase.Began && i < 0) touchList.Add(new Touch { fingerId = id, position = pos.Value, phase = TouchPhase.Began });
            else if (i >= 0)
            {
                var t = touchList[i];
                if (pos != null) t.position = pos.Value;
                if (t.phase != TouchPhase.Began || phase == TouchPhase.Ended) t.phase = phase;
                touchList[i] = t;
            }
            else return;
            if (id == 0)
            {
                mousePos = touchList.First(x => x.fingerId == 0).position;
                if (phase == TouchPhase.Began) Press(KeyCode.Mouse0, true);
                if (phase == TouchPhase.Ended) Press(KeyCode.Mouse0, false);
            }
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => downAt.TryGetValue(key, out var f) && f == Time.frameCount;
        public static bool GetKeyUp(KeyCode key) => upAt.TryGetValue(key, out var f) && f == Time.frameCount;
        public static bool GetKeyDown(string name) => GetKeyDown(Key(name));
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        /// <summary>
        /// The name is parsed as a KeyCode member name, ignoring case, so "space" or "a" work.
        /// Unity's spaced names such as "left shift" or "mouse 0" throw an ArgumentException here,
        /// though Unity accepts them.
        /// </summary>
        static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

        /// <summary>
        /// Each axis jumps straight to -1, 0 or 1 from the keys alone, and holding both sides gives
        /// 0. Unity's default axes are smoothed by gravity and sensitivity and also read joysticks.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float Pair(KeyCode neg1, KeyCode neg2, KeyCode pos1, KeyCode pos2) =>
                (GetKey(pos1) || GetKey(pos2) ? 1f : 0f) - (GetKey(neg1) || GetKey(neg2) ? 1f : 0f);
            switch (axisName)
            {
                case "Horizontal": return Pair(KeyCode.A, KeyCode.LeftArrow, KeyCode.D, KeyCode.RightArrow);
                case "Vertical": return Pair(KeyCode.S, KeyCode.DownArrow, KeyCode.W, KeyCode.UpArrow);
                default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int index) => touchList[index];
    }
}
