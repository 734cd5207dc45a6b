// Stand-in for the Unity engine: keyboard, joystick and axis input, set by the host each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The game reads it as Unity's Input; the host sets the state with the Set* methods. At each
    /// Engine.Step the held keys are copied, and GetKeyDown compares them with the previous
    /// frame's. Joystick buttons are keys like any other (Joystick1Button0, ...).
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> hostKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> frameKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> previousKeys = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static string[] joystickNames = new string[0];

        // ---- Host side (not Unity API) ----

        /// <summary>Holds or releases a key from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held)
            {
                hostKeys.Add(key);
            }
            else
            {
                hostKeys.Remove(key);
            }
        }

        /// <summary>The value GetAxisRaw returns for that axis (0 for axes never set).</summary>
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static void SetJoystickNames(params string[] names)
        {
            joystickNames = names == null ? new string[0] : (string[])names.Clone();
        }

        /// <summary>Releases everything and forgets the axes, joysticks and the previous frame.</summary>
        public static void ResetAll()
        {
            hostKeys.Clear();
            frameKeys.Clear();
            previousKeys.Clear();
            axes.Clear();
            joystickNames = new string[0];
        }

        internal static void BeginFrame()
        {
            previousKeys.Clear();
            previousKeys.UnionWith(frameKeys);
            frameKeys.Clear();
            frameKeys.UnionWith(hostKeys);
        }

        // ---- Game side ----

        public static bool GetKey(KeyCode key) => frameKeys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => frameKeys.Contains(key) && !previousKeys.Contains(key);
        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
        public static string[] GetJoystickNames() => (string[])joystickNames.Clone();
    }

    /// <summary>The key codes the game reads (other joysticks' buttons by number), with Unity's numbers.</summary>
    public enum KeyCode
    {
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97,
        C = 99,
        D = 100,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        Q = 113,
        S = 115,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Z = 122,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Joystick1Button0 = 350,
        Joystick1Button1 = 351,
        Joystick1Button2 = 352,
        Joystick1Button3 = 353,
        Joystick1Button4 = 354,
        Joystick1Button5 = 355,
        Joystick1Button6 = 356,
        Joystick1Button7 = 357,
        Joystick1Button8 = 358,
        Joystick1Button9 = 359,
        Joystick1Button10 = 360,
        Joystick1Button11 = 361,
        Joystick1Button12 = 362,
        Joystick1Button13 = 363,
        Joystick1Button14 = 364,
        Joystick1Button15 = 365,
        Joystick1Button16 = 366,
        Joystick1Button17 = 367,
        Joystick1Button18 = 368,
        Joystick1Button19 = 369
    }
}
