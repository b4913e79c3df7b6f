// Stand-in of UnityEngine.Input: the touches, mouse and keys the host set for the current frame.
// The host's calls (PressKey, QueueDrag, Click) take effect at the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        UpArrow = 273,
        DownArrow = 274
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static readonly Queue<Touch[]> plannedTouches = new Queue<Touch[]>();
        private static Touch[] touches = new Touch[0];
        private static Vector3 mousePositionField;
        private static Vector3? nextMousePosition;
        private static bool nextMouseDown;

        /// <summary>The mouse button went down this frame: a click, or a first finger touching down.</summary>
        internal static bool mouseDown;

        internal static void Reset()
        {
            nextKeys.Clear();
            keys.Clear();
            plannedTouches.Clear();
            touches = new Touch[0];
            mousePositionField = Vector3.zero;
            nextMousePosition = null;
            nextMouseDown = false;
            mouseDown = false;
        }

        /// <summary>The host: the key is pressed down in the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            nextKeys.Add(key);
        }

        /// <summary>
        /// The host: a one-finger drag (finger 0) in screen points, played over the coming frames: Began at from in
        /// the first, Moved in each of the next frames (evenly, reaching to in the last of them), Ended at to in
        /// the frame after: frames + 2 frames in all. A drag queued while another plays follows it.
        /// </summary>
        public static void QueueDrag(Vector2 from, Vector2 to, int frames)
        {
            frames = Mathf.Max(frames, 1);
            plannedTouches.Enqueue(new[] { new Touch { fingerId = 0, position = from, phase = TouchPhase.Began } });
            Vector2 last = from;
            for (int i = 1; i <= frames; i++)
            {
                Vector2 at = i == frames ? to : from + (to - from) * ((float)i / frames);
                plannedTouches.Enqueue(new[] { new Touch { fingerId = 0, position = at, deltaPosition = at - last, phase = TouchPhase.Moved } });
                last = at;
            }
            plannedTouches.Enqueue(new[] { new Touch { fingerId = 0, position = to, phase = TouchPhase.Ended } });
        }

        /// <summary>The host: frames of touches QueueDrag has planned that are not played yet.</summary>
        public static int PlannedFrames
        {
            get { return plannedTouches.Count; }
        }

        /// <summary>The host: the mouse moves there and its button goes down in the next frame (a GUI.Button press).</summary>
        public static void Click(Vector2 position)
        {
            nextMousePosition = position;
            nextMouseDown = true;
        }

        internal static void NextFrame()
        {
            keys.Clear();
            keys.UnionWith(nextKeys);
            nextKeys.Clear();

            touches = plannedTouches.Count > 0 ? plannedTouches.Dequeue() : new Touch[0];

            mouseDown = nextMouseDown;
            nextMouseDown = false;
            if (nextMousePosition.HasValue)
            {
                mousePositionField = nextMousePosition.Value;
                nextMousePosition = null;
            }
            // As on a phone, the first finger drives the mouse.
            if (touches.Length > 0)
            {
                mousePositionField = touches[0].position;
                mouseDown |= touches[0].phase == TouchPhase.Began;
            }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        /// <summary>In screen points from the bottom-left; it follows the first finger while one is down.</summary>
        public static Vector3 mousePosition
        {
            get { return mousePositionField; }
        }
    }
}
