// Stand-in for the Unity engine's IMGUI (GUI, GUISkin, GUIStyle, GUILayout, Rect). Nothing is drawn:
// each OnGUI pass records its controls (kind and text or value, one line per control or per
// horizontal group) in GUILayout.Drawn, for the host to print. The host's Click (a button or
// toggle, by its text) and Type (into the text field) take effect in the next pass.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyle
    {
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
    }

    public class GUISkin
    {
        public GUIStyle button { get; } = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin { get; } = new GUISkin();
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        public sealed class Control
        {
            public string kind, text;
            public int line;
            public override string ToString() { return kind + "[" + text?.Replace("\n", "\\n") + "]"; }
        }

        static List<Control> drawing = new List<Control>();
        static int line, horizontal;
        static string click, typed;

        /// <summary>The controls of the last finished pass, in drawing order.</summary>
        public static List<Control> Drawn { get; private set; } = new List<Control>();
        public static void Click(string text) { click = text; }
        public static void Type(string text) { typed = text; }

        internal static void BeginPass() { drawing = new List<Control>(); line = horizontal = 0; }
        internal static void EndPass() { Drawn = drawing; click = typed = null; }

        static void Draw(string kind, string text)
        {
            drawing.Add(new Control { kind = kind, text = text, line = line });
            if (horizontal == 0) line++;
        }

        static bool Hit(string text)
        {
            if (click == null || click != text) return false;
            click = null;
            return true;
        }

        public static bool Button(string text, params GUILayoutOption[] options) { Draw("Button", text); return Hit(text); }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            Draw(value ? "Toggle(on)" : "Toggle(off)", text);
            return Hit(text) ? !value : value;
        }
        public static string TextField(string text, params GUILayoutOption[] options)
        {
            if (typed != null) { text = typed; typed = null; }
            Draw("TextField", text);
            return text;
        }
        public static string TextArea(string text, params GUILayoutOption[] options) { Draw("TextArea", text); return text; }
        public static void Label(string text, params GUILayoutOption[] options) { Draw("Label", text); }

        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { horizontal++; }
        public static void EndHorizontal() { if (--horizontal == 0) line++; }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
        public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(); }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
    }
}
