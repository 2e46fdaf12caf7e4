// Stands in for Unity's Input (no device: no touches; the mouse position is where the last tap landed) plus a headless hook that presses keys for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32, A = 97, B = 98 }
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static Vector3 mousePosition => Headless.HeadlessInput.mousePosition;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) => throw new System.ArgumentException("Index out of bounds.");
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static bool GetKey(KeyCode key) => Headless.HeadlessInput.IsPressed(key);
        public static bool GetKeyDown(KeyCode key) => Headless.HeadlessInput.IsPressed(key);
    }
}

namespace UnityEngine.Headless
{
    public static class HeadlessInput
    {
        static readonly Dictionary<KeyCode, int> pressed = new Dictionary<KeyCode, int>();
        public static Vector3 mousePosition; // the screen point of the last touch, which stays there after it
        public static void Press(KeyCode key) { lock (pressed) pressed[key] = Time.frameCount + 1; }
        internal static bool IsPressed(KeyCode key) { lock (pressed) return pressed.TryGetValue(key, out int f) && f == Time.frameCount; }
        internal static void Reset() { lock (pressed) pressed.Clear(); mousePosition = Vector3.zero; } // a new player takes no key pressed (or touch) in the last one
    }
}
