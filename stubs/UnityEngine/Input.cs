// Stand-in for UnityEngine (Input): written from the game's calls, not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    // Nothing is touched or held; the typed console of the start presses keys with PressKey.
    public static class Input
    {
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        // Stand-in only: GetKeyDown(key) answers true until the end of the next frame.
        public static void PressKey(KeyCode key)
        {
            pressed.Add(key);
        }

        // Stand-in only: the engine calls this at the end of each frame.
        public static void EndFrame()
        {
            pressed.Clear();
        }

        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
        public static bool GetKey(KeyCode key) { return pressed.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool anyKeyDown { get { return pressed.Count > 0; } }
        public static bool anyKey { get { return pressed.Count > 0; } }

        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
        public static int touchCount { get { return 0; } }
        public static bool touchSupported { get { return false; } }
        public static float GetAxis(string axisName) { return 0f; }
        public static float GetAxisRaw(string axisName) { return 0f; }
    }
}
