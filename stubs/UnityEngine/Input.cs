// Stand-in for Unity's Input: mouse, keys, axes and touches fed by the host (or a test) through the Feed
// methods. "Down" and "Up" last one frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public partial struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase;
    }

    public static partial class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition;

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
        /// <summary>
        /// An axis name that was never fed gives 0 in this stub, unlike Unity, which throws for an
        /// axis that is not set up.
        /// </summary>
        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch GetTouch(int index) { return touchList[index]; }

        // The host's and the tests' side.
        public static void FeedKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key)) down.Add(key);
            if (!pressed && held.Remove(key)) up.Add(key);
        }
        public static void FeedMouse(Vector3 position, int button, bool pressed)
        {
            mousePosition = position;
            FeedKey(KeyCode.Mouse0 + button, pressed);
        }
        public static void FeedAxis(string name, float value) { axes[name] = value; }
        public static void FeedTouches(params Touch[] current) { touchList = current; }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            touchList = touchList.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; }).ToArray();
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            axes.Clear();
            touchList = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }
}
