// Stand-in for UnityEngine.Input, written for this project: the host queues touches, mouse and keys
// frame by frame (EngineHost.Tap, Touch, Key, Mouse); a touch also moves the mouse, as on a phone.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None, Space, P, U, UpArrow, DownArrow, LeftShift }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal sealed class InputFrame
        {
            public readonly List<Touch> Touches = new List<Touch>();
            public Vector3? Mouse;
            public readonly HashSet<int> MouseDown = new HashSet<int>();
            public readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
            public readonly HashSet<string> ButtonsDown = new HashSet<string>();
        }

        private static readonly List<InputFrame> queue = new List<InputFrame>();
        private static InputFrame current = new InputFrame();

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => current.Touches.Count;
        public static Touch[] touches => current.Touches.ToArray();
        public static Touch GetTouch(int index) => current.Touches[index];
        public static bool GetMouseButtonDown(int button) => current.MouseDown.Contains(button);
        /// <summary>
        /// Held buttons and keys are not tracked. GetMouseButton and GetKey read the same set as
        /// their Down forms, so they are true only in frames where a press was queued. In Unity
        /// they stay true while the button or key is held.
        /// </summary>
        public static bool GetMouseButton(int button) => current.MouseDown.Contains(button);
        public static bool GetKeyDown(KeyCode key) => current.KeysDown.Contains(key);
        public static bool GetKey(KeyCode key) => current.KeysDown.Contains(key);
        public static bool GetButtonDown(string buttonName) => current.ButtonsDown.Contains(buttonName);

        /// <summary>The input of the frame <paramref name="ahead"/> frames from now (0: the next one).</summary>
        internal static InputFrame Ahead(int ahead)
        {
            while (queue.Count <= ahead) queue.Add(new InputFrame());
            return queue[ahead];
        }

        internal static void BeginFrame()
        {
            current = queue.Count > 0 ? queue[0] : new InputFrame();
            if (queue.Count > 0) queue.RemoveAt(0);
            if (current.Mouse.HasValue) mousePosition = current.Mouse.Value;
            else if (current.Touches.Count > 0) mousePosition = current.Touches[0].position;
        }

        internal static void Clear()
        {
            queue.Clear();
            current = new InputFrame();
            mousePosition = Vector3.zero;
        }
    }
}
