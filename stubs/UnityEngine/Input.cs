// Stand-in for the Unity engine: Input (pointer and keys fed by EngineHost) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    /// <summary>
    /// Pointer position in screen units (the same as world units here), button 0 only, and key
    /// presses that count for one frame.
    /// </summary>
    public static class Input
    {
        private static Vector3 s_pointer;
        private static bool s_down;
        private static bool s_pressPending;
        private static bool s_pressThisFrame;
        private static HashSet<KeyCode> s_keysPending = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_keysThisFrame = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return s_pointer; } }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && s_down;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_keysThisFrame.Contains(key);
        }

        internal static bool PressedThisFrame { get { return s_pressThisFrame; } }

        internal static void SetPointer(Vector3 position, bool down)
        {
            s_pointer = position;
            if (down && !s_down)
                s_pressPending = true;
            s_down = down;
        }

        internal static void PressKey(KeyCode key)
        {
            s_keysPending.Add(key);
        }

        /// <summary>
        /// A press or key given before this frame counts during this frame only.
        /// </summary>
        internal static void BeginFrame()
        {
            s_pressThisFrame = s_pressPending;
            s_pressPending = false;
            HashSet<KeyCode> keys = s_keysThisFrame;
            s_keysThisFrame = s_keysPending;
            s_keysPending = keys;
            s_keysPending.Clear();
        }

        internal static void EndFrame()
        {
            s_pressThisFrame = false;
            s_keysThisFrame.Clear();
        }
    }
}
