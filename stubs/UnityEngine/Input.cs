// Stand-in for Unity: Input, fed by the host each frame; edges come from this frame against the last.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // What the host has fed since; latched as this frame's state by BeginFrame.
        private static readonly HashSet<KeyCode> fedKeys = new HashSet<KeyCode>();
        private static readonly HashSet<int> fedMouse = new HashSet<int>();
        private static readonly HashSet<string> fedButtons = new HashSet<string>();
        private static readonly Dictionary<string, float> fedAxes = new Dictionary<string, float>();
        private static Vector3 fedMousePosition;
        private static Touch[] fedTouches = new Touch[0];

        private static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
        private static HashSet<int> mouse = new HashSet<int>();
        private static HashSet<int> lastMouse = new HashSet<int>();
        private static HashSet<string> buttons = new HashSet<string>();
        private static HashSet<string> lastButtons = new HashSet<string>();
        private static Dictionary<string, float> axes = new Dictionary<string, float>();
        private static Touch[] frameTouches = new Touch[0];
        private static string[] joystickNames = new string[0];

        // Unity's default virtual buttons: keys and mouse buttons that press them.
        private static readonly Dictionary<string, KeyCode[]> virtualKeys = new Dictionary<string, KeyCode[]>
        {
            { "Submit", new[] { KeyCode.Return } },
            { "Cancel", new[] { KeyCode.Escape } },
            { "Jump", new[] { KeyCode.Space } },
            { "Fire1", new[] { KeyCode.LeftControl } },
            { "Fire2", new[] { KeyCode.LeftAlt } },
            { "Fire3", new[] { KeyCode.LeftCommand } },
        };
        private static readonly Dictionary<string, int> virtualMouse = new Dictionary<string, int>
        {
            { "Fire1", 0 }, { "Fire2", 1 }, { "Fire3", 2 },
        };

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return frameTouches.Length; } }
        public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down) { fedKeys.Add(key); } else { fedKeys.Remove(key); }
        }

        public static void SetMouseButton(int button, bool down)
        {
            if (down) { fedMouse.Add(button); } else { fedMouse.Remove(button); }
        }

        public static void SetMousePosition(Vector3 position)
        {
            fedMousePosition = position;
        }

        public static void SetButton(string name, bool down)
        {
            if (down) { fedButtons.Add(name); } else { fedButtons.Remove(name); }
        }

        public static void SetAxis(string name, float value)
        {
            fedAxes[name] = value;
        }

        public static void SetTouches(params Touch[] touches)
        {
            fedTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
        }

        public static void SetJoystickNames(params string[] names)
        {
            joystickNames = names == null ? new string[0] : (string[])names.Clone();
        }

        public static void ResetAll()
        {
            fedKeys.Clear();
            fedMouse.Clear();
            fedButtons.Clear();
            fedAxes.Clear();
            fedMousePosition = Vector3.zero;
            fedTouches = new Touch[0];
            joystickNames = new string[0];
            keys = new HashSet<KeyCode>();
            lastKeys = new HashSet<KeyCode>();
            mouse = new HashSet<int>();
            lastMouse = new HashSet<int>();
            buttons = new HashSet<string>();
            lastButtons = new HashSet<string>();
            axes = new Dictionary<string, float>();
            frameTouches = new Touch[0];
            mousePosition = Vector3.zero;
        }

        // Called by the engine at the start of each frame.
        internal static void BeginFrame()
        {
            lastKeys = keys;
            lastMouse = mouse;
            lastButtons = buttons;
            keys = new HashSet<KeyCode>(fedKeys);
            mouse = new HashSet<int>(fedMouse);
            buttons = new HashSet<string>(fedButtons);
            foreach (KeyValuePair<string, KeyCode[]> pair in virtualKeys)
            {
                foreach (KeyCode key in pair.Value)
                {
                    if (keys.Contains(key)) { buttons.Add(pair.Key); }
                }
            }
            foreach (KeyValuePair<string, int> pair in virtualMouse)
            {
                if (mouse.Contains(pair.Value)) { buttons.Add(pair.Key); }
            }
            axes = new Dictionary<string, float>(fedAxes);
            frameTouches = (Touch[])fedTouches.Clone();
            mousePosition = fedMousePosition;
        }

        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && lastKeys.Contains(key); }

        public static bool GetMouseButton(int button) { return mouse.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return mouse.Contains(button) && !lastMouse.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return !mouse.Contains(button) && lastMouse.Contains(button); }

        /// <summary>
        /// A name never fed and not in the virtual table simply reads false here. Unity throws
        /// ArgumentException for a button not set up in the Input Manager.
        /// </summary>
        public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return buttons.Contains(buttonName) && !lastButtons.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return !buttons.Contains(buttonName) && lastButtons.Contains(buttonName); }

        // A fed axis wins; otherwise Horizontal/Vertical come from arrows and WASD; anything else is 0.
        public static float GetAxis(string axisName)
        {
            // Unity smooths keyboard axes toward their target over several frames. Here the value
            // jumps straight to -1, 0 or 1, and an unknown axis gives 0 where Unity throws.
            // Example: RightArrow and D held together give 1, not 2; adding LeftArrow brings the
            // sum to 1 - 1 = 0.
            float value;
            if (axes.TryGetValue(axisName, out value)) { return value; }
            if (axisName == "Horizontal") { return KeyAxis(KeyCode.RightArrow, KeyCode.D, KeyCode.LeftArrow, KeyCode.A); }
            if (axisName == "Vertical") { return KeyAxis(KeyCode.UpArrow, KeyCode.W, KeyCode.DownArrow, KeyCode.S); }
            return 0f;
        }

        private static float KeyAxis(KeyCode pos, KeyCode pos2, KeyCode neg, KeyCode neg2)
        {
            float value = 0f;
            if (keys.Contains(pos) || keys.Contains(pos2)) { value += 1f; }
            if (keys.Contains(neg) || keys.Contains(neg2)) { value -= 1f; }
            return value;
        }

        public static Touch GetTouch(int index) { return frameTouches[index]; }

        public static string[] GetJoystickNames() { return (string[])joystickNames.Clone(); }
    }
}
