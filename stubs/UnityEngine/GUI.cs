// Stand-in for Unity's immediate-mode GUI (GUI, GUIContent, GUIStyle, GUISkin) and Gizmos:
// data holders, nothing drawn.
using System;

namespace UnityEngine
{
    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text ?? ""; }
    }

    // Every style has the default font size (13 px): nothing sets another.
    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { }
        // Size from a fixed-pitch estimate: 0.6 em per character of the longest line, 1.2 em per line.
        public Vector2 CalcSize(GUIContent content)
        {
            const float em = 13f;
            var lines = (content?.text ?? "").Split('\n');
            int longest = 0;
            foreach (var l in lines) longest = Math.Max(longest, l.Length);
            return new Vector2(longest * em * 0.6f, lines.Length * em * 1.2f);
        }
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static GUISkin skin = new GUISkin();
        public static void Label(Rect position, GUIContent content) { }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
