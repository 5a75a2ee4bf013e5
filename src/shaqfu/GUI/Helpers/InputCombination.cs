/*
 * Detects a sequence of directional inputs, by default left, right, right, left, left, left,
 * right. Each ReadInput call adds the keyboard, left stick and d-pad axes and clamps them to
 * -1..1. Between moves the axes must return near neutral. The next expected direction must pass
 * the threshold, and any other push past it restarts the sequence. Taking longer than Delay
 * between moves also restarts it. Once finished it returns true on every call until
 * SuccessMoveIndex is reset from outside.
 */
using com.lordazo.DRAROLOR.RIS;
using UnityEngine;

namespace com.lordazo.shaqfu.GUI.Helpers
{
    public class InputCombination
    {
        public string[] KeyboardCombination = new string[] { "left", "right", "right", "left", "left", "left", "right" };
        public int SuccessMoveIndex;
        public float Delay = 1;
        public float Timer;
        private bool WaitForRelease;
        private float inputTreshold = 0.25f;
        private float inputReleaseTreshold = 0.1f;

        public bool Disabled;

        public bool ReadInput()
        {
            if (Disabled) return false;

            // A finished sequence reports success without reading input or advancing the timer.
            if (SuccessMoveIndex >= KeyboardCombination.Length) return true;
            Timer += Time.deltaTime;

            if (Timer >= Delay)
            {
                // The timer is reset on every accepted move, so Delay is the longest allowed pause
                // between moves, not the limit for the whole sequence.
                Timer = 0;
                SuccessMoveIndex = 0;
                WaitForRelease = true;
            }
            var hRaw = InputManager.Instance.GetKeyboardAxis("Horizontal");
            var hRawG = InputManager.Instance.GetGamepadAxisRaw("Left Stick Horizontal");
            var dpadH = InputManager.Instance.GetGamepadAxisRaw("D-Pad Horizontal");
            hRaw += hRawG + dpadH;
            hRaw = Mathf.Clamp(hRaw, -1f, 1f);

            var vRaw = InputManager.Instance.GetKeyboardAxis("Vertical");
            var vRawG = InputManager.Instance.GetGamepadAxisRaw("Left Stick Vertical");
            var dpadV = InputManager.Instance.GetGamepadAxisRaw("D-Pad Vertical");
            vRaw += vRawG + dpadV;
            vRaw = Mathf.Clamp(vRaw, -1f, 1f);

            if (WaitForRelease)
            {
                // Both axes must fall below 0.1 before the next move counts, so holding a
                // direction cannot count twice.
                if (Mathf.Abs(hRaw) < inputReleaseTreshold && Mathf.Abs(vRaw) < inputReleaseTreshold)
                    WaitForRelease = false;
            }
            else if (CheckSuccessMove(KeyboardCombination[SuccessMoveIndex], hRaw, vRaw))
            {
                Timer = 0;
                SuccessMoveIndex++;
                WaitForRelease = true;
            }
            else if (!WaitForRelease && (Mathf.Abs(hRaw) > inputTreshold || Mathf.Abs(vRaw) > inputTreshold))
            {
                // A push past 0.25 in an unexpected direction restarts from the first move.
                Timer = 0;
                SuccessMoveIndex = 0;
                WaitForRelease = true;
            }

            return SuccessMoveIndex >= KeyboardCombination.Length;
        }

        public bool CheckSuccessMove(string moveAction, float hRaw, float vRaw)
        {
            // Each direction must pass the threshold strictly; on the vertical axis "up" is
            // positive and "down" is negative.
            bool isLeftSuccess = moveAction == "left" && hRaw < -inputTreshold;
            bool isRightSuccess = moveAction == "right" && hRaw > inputTreshold;
            bool isUpSuccess = moveAction == "up" && vRaw > inputTreshold;
            bool isDownSuccess = moveAction == "down" && vRaw < -inputTreshold;

            return isLeftSuccess || isRightSuccess || isUpSuccess || isDownSuccess;
        }
    }
}
