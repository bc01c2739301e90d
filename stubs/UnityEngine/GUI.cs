// Stand-in for Unity's immediate-mode GUI (UnityEngine.GUI): labels are kept per frame, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        /// <summary>The labels drawn since the engine last called BeginFrame.</summary>
        internal static List<string> Labels = new List<string>();

        internal static void BeginFrame()
        {
            Labels.Clear();
        }

        public static void Label(Rect position, string text)
        {
            Labels.Add(text);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Labels.Add(text);
        }
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor;
    }
}
