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
    }
}
