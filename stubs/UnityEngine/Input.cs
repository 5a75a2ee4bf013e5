// Stand-in for UnityEngine.Input (Unity engine API). It reports what the Player feeds it for the current frame:
// Input.SetKey / SetButton / SetAxis / SetMouseButton / mousePosition / mouseScrollDelta; the Down/Up flags last one frame.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        static readonly List<KeyCode> s_DownOrder = new List<KeyCode>();
        static readonly HashSet<string> s_ButtonHeld = new HashSet<string>();
        static readonly HashSet<string> s_ButtonDown = new HashSet<string>();
        static readonly HashSet<string> s_ButtonUp = new HashSet<string>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static readonly StringBuilder s_InputString = new StringBuilder();
        static int s_ResetFrame = -1;

        #region Feed (called by the Player)
        /// <summary>Sets a key held (down=true) or released; GetKeyDown/GetKeyUp are true in the frame the state changed.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                if (s_Held.Add(key))
                {
                    s_Down.Add(key);
                    s_DownOrder.Add(key);
                    char ch = KeyChar(key);
                    if (ch != '\0') s_InputString.Append(ch);
                }
            }
            else if (s_Held.Remove(key))
            {
                s_Up.Add(key);
            }
        }
        /// <summary>Sets a virtual button (as named in Unity's input settings, e.g. "Submit", "B Button") held or released.</summary>
        public static void SetButton(string buttonName, bool down)
        {
            if (down)
            {
                if (s_ButtonHeld.Add(buttonName)) s_ButtonDown.Add(buttonName);
            }
            else if (s_ButtonHeld.Remove(buttonName))
            {
                s_ButtonUp.Add(buttonName);
            }
        }
        /// <summary>Sets a virtual axis value (-1..1); it stays until set again.</summary>
        public static void SetAxis(string axisName, float value)
        {
            s_Axes[axisName] = value;
        }
        /// <summary>Sets mouse button 0..6 held or released (also the keys Mouse0..Mouse6).</summary>
        public static void SetMouseButton(int button, bool down)
        {
            SetKey(KeyCode.Mouse0 + button, down);
        }
        public static Vector3 mousePosition { get; set; }
        /// <summary>Scroll of the current frame; cleared at the end of the frame.</summary>
        public static Vector2 mouseScrollDelta { get; set; }

        /// <summary>Keys that went down this frame, in order (for the OnGUI key events).</summary>
        internal static List<KeyCode> KeysDownThisFrame { get { return s_DownOrder; } }

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            s_DownOrder.Clear();
            s_ButtonDown.Clear();
            s_ButtonUp.Clear();
            s_InputString.Length = 0;
            mouseScrollDelta = Vector2.zero;
        }

        internal static void Reset()
        {
            EndFrame();
            s_Held.Clear();
            s_ButtonHeld.Clear();
            s_Axes.Clear();
            mousePosition = Vector3.zero;
            s_ResetFrame = -1;
        }
        #endregion

        static bool ResetThisFrame { get { return s_ResetFrame == Time.frameCount; } }

        static char KeyChar(KeyCode key)
        {
            if (key >= KeyCode.A && key <= KeyCode.Z) return (char)('a' + (key - KeyCode.A));
            if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9) return (char)('0' + (key - KeyCode.Alpha0));
            if (key == KeyCode.Space) return ' ';
            if (key == KeyCode.Backspace) return '\b';
            if (key == KeyCode.Return || key == KeyCode.KeypadEnter) return '\n';
            return '\0';
        }

        #region Keys
        public static bool GetKey(KeyCode key) { return !ResetThisFrame && s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return !ResetThisFrame && s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !ResetThisFrame && s_Up.Contains(key); }
        public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

        /// <summary>Unity's key names: "a", "1", "[1]", "up", "left shift", "space", "f1", "mouse 0", "joystick 1 button 0"...</summary>
        internal static KeyCode KeyFromName(string name)
        {
            string n = (name ?? string.Empty).Trim().ToLowerInvariant();
            if (n.Length == 1)
            {
                char ch = n[0];
                if (ch >= 'a' && ch <= 'z') return KeyCode.A + (ch - 'a');
                if (ch >= '0' && ch <= '9') return KeyCode.Alpha0 + (ch - '0');
                if (ch > ' ' && ch < 'a' && Enum.IsDefined(typeof(KeyCode), (int)ch)) return (KeyCode)ch;
            }
            if (n.Length == 3 && n[0] == '[' && n[2] == ']' && n[1] >= '0' && n[1] <= '9') return KeyCode.Keypad0 + (n[1] - '0');
            switch (n)
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "backspace": return KeyCode.Backspace;
                case "tab": return KeyCode.Tab;
                case "return": return KeyCode.Return;
                case "enter": return KeyCode.KeypadEnter;
                case "escape": return KeyCode.Escape;
                case "space": return KeyCode.Space;
                case "delete": return KeyCode.Delete;
                case "insert": return KeyCode.Insert;
                case "home": return KeyCode.Home;
                case "end": return KeyCode.End;
                case "page up": return KeyCode.PageUp;
                case "page down": return KeyCode.PageDown;
                case "right shift": return KeyCode.RightShift;
                case "left shift": return KeyCode.LeftShift;
                case "right ctrl": return KeyCode.RightControl;
                case "left ctrl": return KeyCode.LeftControl;
                case "right alt": return KeyCode.RightAlt;
                case "left alt": return KeyCode.LeftAlt;
                case "right cmd": return KeyCode.RightCommand;
                case "left cmd": return KeyCode.LeftCommand;
                case "numlock": return KeyCode.Numlock;
                case "caps lock": return KeyCode.CapsLock;
                case "scroll lock": return KeyCode.ScrollLock;
            }
            int num;
            if (n.Length >= 2 && n[0] == 'f' && int.TryParse(n.Substring(1), out num) && num >= 1 && num <= 15) return KeyCode.F1 + (num - 1);
            if (n.StartsWith("mouse ") && int.TryParse(n.Substring(6), out num) && num >= 0 && num <= 6) return KeyCode.Mouse0 + num;
            if (n.StartsWith("joystick button ") && int.TryParse(n.Substring(16), out num) && num >= 0 && num < 20) return KeyCode.JoystickButton0 + num;
            if (n.StartsWith("joystick "))
            {
                string[] parts = n.Split(' ');
                int j, b;
                if (parts.Length == 4 && parts[2] == "button" && int.TryParse(parts[1], out j) && int.TryParse(parts[3], out b) && j >= 1 && j <= 8 && b >= 0 && b < 20)
                    return KeyCode.Joystick1Button0 + (j - 1) * 20 + b;
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        public static bool anyKey
        {
            get { return !ResetThisFrame && (s_Held.Count > 0 || s_ButtonHeld.Count > 0); }
        }
        public static bool anyKeyDown
        {
            get { return !ResetThisFrame && (s_Down.Count > 0 || s_ButtonDown.Count > 0); }
        }
        public static string inputString { get { return ResetThisFrame ? string.Empty : s_InputString.ToString(); } }
        #endregion

        #region Buttons and axes
        public static bool GetButton(string buttonName) { return !ResetThisFrame && s_ButtonHeld.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return !ResetThisFrame && s_ButtonDown.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return !ResetThisFrame && s_ButtonUp.Contains(buttonName); }
        public static float GetAxis(string axisName)
        {
            float v;
            return !ResetThisFrame && s_Axes.TryGetValue(axisName, out v) ? v : 0f;
        }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
        /// <summary>All axes and buttons read as zero for the rest of this frame.</summary>
        public static void ResetInputAxes() { s_ResetFrame = Time.frameCount; }
        public static string[] GetJoystickNames() { return new string[0]; }
        #endregion

        #region Mouse
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static bool mousePresent { get { return true; } }
        #endregion
    }
}
