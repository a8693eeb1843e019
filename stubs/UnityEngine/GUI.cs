// Stand-in for the Unity engine (UnityEngine): the immediate-mode GUI. OnGUI runs once a frame; the
// host lists what was drawn, and a button returns true in the frame after the host clicks it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        internal static readonly List<string> drawn = new List<string>();
        internal static string clicked;

        public static bool Button(Rect position, string text)
        {
            drawn.Add("[gui button] \"" + text + "\"");
            if (clicked != text) return false;
            clicked = null;
            return true;
        }
    }

    public static class GUILayout
    {
        public static void Label(string text, GUIStyle style) => GUI.drawn.Add("[gui label] \"" + text + "\"");
    }
}
