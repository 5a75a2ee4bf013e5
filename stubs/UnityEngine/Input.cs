// Stand-in for UnityEngine.Input (Unity engine API). It reports what the Player feeds it for the current frame:
// Input.SetKey / SetButton / SetAxis / mousePosition / mouseScrollDelta; the Down/Up flags last one frame. The axes
// "Horizontal" and "Vertical" also follow the held arrow keys, as Unity's default input settings map them.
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

        public static bool anyKeyDown
        {
            get { return !ResetThisFrame && (s_Down.Count > 0 || s_ButtonDown.Count > 0); }
        }
        #endregion

        #region Buttons and axes
        public static bool GetButton(string buttonName) { return !ResetThisFrame && s_ButtonHeld.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return !ResetThisFrame && s_ButtonDown.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return !ResetThisFrame && s_ButtonUp.Contains(buttonName); }
        public static float GetAxis(string axisName)
        {
            if (ResetThisFrame) return 0f;
            float v;
            if (s_Axes.TryGetValue(axisName, out v) && v != 0f) return v;
            if (axisName == "Horizontal") return KeyAxis(KeyCode.RightArrow, KeyCode.LeftArrow);
            if (axisName == "Vertical") return KeyAxis(KeyCode.UpArrow, KeyCode.DownArrow);
            return 0f;
        }
        static float KeyAxis(KeyCode positive, KeyCode negative)
        {
            return (s_Held.Contains(positive) ? 1f : 0f) - (s_Held.Contains(negative) ? 1f : 0f);
        }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
        /// <summary>All axes and buttons read as zero for the rest of this frame.</summary>
        public static void ResetInputAxes() { s_ResetFrame = Time.frameCount; }
        #endregion

        #region Mouse
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        #endregion
    }
}
