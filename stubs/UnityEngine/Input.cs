// Stand-in for Unity's Input: touches and the mouse, fed only by the host (EngineHost.Touch/Click/Hold).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static int touchCount => World.touches.Count;

        public static Touch GetTouch(int index) => World.touches[index];

        public static Vector3 mousePosition => World.mousePos;

        /// <summary>
        /// Only button 0 can read as pressed here; Unity also reports the right (1) and middle (2)
        /// mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && (World.touchHeld || World.hostHeld);

        public static bool GetMouseButtonDown(int button) => button == 0 && World.mouseDown;

        public static bool GetMouseButtonUp(int button) => button == 0 && World.mouseUp;
    }

    internal static partial class World
    {
        internal static List<Touch> touches;
        internal static List<Vector2> touchQueue;
        internal static Vector3 mousePos;
        internal static bool touchHeld, hostHeld, mouseDown, mouseUp;

        private static void InitInput()
        {
            touches = new List<Touch>();
            touchQueue = new List<Vector2>();
            mousePos = default;
            touchHeld = hostHeld = mouseDown = mouseUp = false;
        }

        /// <summary>A touch is Began the frame after it was queued, Ended the next frame, then gone (it also drives the mouse).</summary>
        private static void UpdateInput()
        {
            mouseDown = mouseUp = false;
            List<Touch> next = new List<Touch>();
            foreach (Touch t in touches)
            {
                if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                {
                    next.Add(new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Ended });
                    mouseUp = true;
                    touchHeld = false;
                }
            }
            foreach (Vector2 p in touchQueue)
            {
                int id = 0;
                while (next.Exists(t => t.fingerId == id))
                {
                    id++;
                }
                next.Add(new Touch { fingerId = id, position = p, phase = TouchPhase.Began });
                mousePos = p;
                mouseDown = touchHeld = true;
            }
            touchQueue.Clear();
            touches = next;
        }
    }
}
