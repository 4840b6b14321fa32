// Stand-in for the Unity engine: Input (state set by the player program or a test before each frame) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Tab = 9,
        Escape = 27,
        Space = 32,
        A = 97,
        D = 100,
        S = 115,
        W = 119,
        LeftShift = 304,
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> heldLastFrame = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly bool[] buttons = new bool[3];
        private static readonly bool[] buttonsLastFrame = new bool[3];
        private static readonly bool[] buttonsDown = new bool[3];

        /// <summary>
        /// In Unity both are read-only and come from the device. Here the caller sets them, and
        /// Frame resets the scroll delta to zero at the end of each frame.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }

        /// <summary>
        /// SetKey and SetMouseButton have no Unity counterpart; they take the place of reading the
        /// keyboard and mouse. A change shows up in GetKeyDown or GetMouseButtonDown only after the
        /// next Frame call.
        /// </summary>
        public static void SetKey(KeyCode key, bool isHeld)
        {
            if (isHeld)
            {
                held.Add(key);
            }
            else
            {
                held.Remove(key);
            }
        }

        public static void SetMouseButton(int button, bool isHeld)
        {
            buttons[button] = isHeld;
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => buttons[button];
        public static bool GetMouseButtonDown(int button) => buttonsDown[button];

        // Edges against the state of the previous frame.
        internal static void NextFrame()
        {
            down.Clear();
            up.Clear();
            foreach (KeyCode k in held)
            {
                if (!heldLastFrame.Contains(k))
                {
                    down.Add(k);
                }
            }
            foreach (KeyCode k in heldLastFrame)
            {
                if (!held.Contains(k))
                {
                    up.Add(k);
                }
            }
            heldLastFrame.Clear();
            heldLastFrame.UnionWith(held);
            for (int i = 0; i < buttons.Length; i++)
            {
                buttonsDown[i] = buttons[i] && !buttonsLastFrame[i];
                buttonsLastFrame[i] = buttons[i];
            }
        }

        internal static void Reset()
        {
            held.Clear();
            heldLastFrame.Clear();
            down.Clear();
            up.Clear();
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i] = false;
                buttonsLastFrame[i] = false;
                buttonsDown[i] = false;
            }
            mousePosition = Vector3.zero;
            mouseScrollDelta = Vector2.zero;
        }
    }
}
