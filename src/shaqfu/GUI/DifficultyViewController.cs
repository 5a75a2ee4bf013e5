/*
 * A confirm dialog for choosing the difficulty. Show fills the switcher with three localized names
 * and their descriptions, selects index 1 and opens with that description. OnSetDifficulty updates
 * the description when the value changes. InputUpdate steps the value down with LB or Shift+Tab
 * and up with RB or Tab, clamped to the range. Confirming saves the value to the profile before
 * the base confirm runs.
 */
using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.RIS;
using com.lordazo.DRAROLOR.RMS;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace com.lordazo.shaqfu.GUI
{
    public class DifficultyViewController : ConfirmViewController
    {
        public Switcher DifficultySwitcher;

        string[] _descriptions;

        public void OnSetDifficulty(int value)
        {
            OnClick(0);
            // The value indexes the descriptions filled by Show, so it must be 0 to 2 and Show
            // must run first.
            TextLabel.text = _descriptions[value];
        }

        public override void InputUpdate()
        {
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("B Button"))
            {
                OnDiscard();
            }
            if (InputManager.Instance.IsInputFromGamepad && Input.GetButtonDown("A Button"))
            {
                OnConfirm();
            }
            if (Input.GetButtonDown("LB Button") || (Input.GetKeyDown(KeyCode.Tab) && (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))))
            {
                // The value stops at 0 instead of wrapping to the last entry.
                DifficultySwitcher.value = Mathf.Max(DifficultySwitcher.value - 1, 0);
            }
            if (Input.GetButtonDown("RB Button") || (Input.GetKeyDown(KeyCode.Tab) && !(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))))
            {
                // The value stops at the last entry instead of wrapping to 0.
                DifficultySwitcher.value = Mathf.Min(DifficultySwitcher.value + 1, DifficultySwitcher.values.Length - 1);
            }
        }

        public override void OnConfirm()
        {
            ShaqFuGame.Instance.Profile.Difficulty = DifficultySwitcher.value;
            base.OnConfirm();
        }

        public override void Show(string caption, string text, System.Action<bool> callback)
        {
            DifficultySwitcher.values = new string[]
            {
                Localization.GetValue("LVL_DIF_E"),
                Localization.GetValue("LVL_DIF_M"),
                Localization.GetValue("LVL_DIF_H")
            };

            _descriptions = new string[]
            {
                Localization.GetValue("LVL_DIF_E_DESCR"),
                Localization.GetValue("LVL_DIF_M_DESCR"),
                Localization.GetValue("LVL_DIF_H_DESCR")
            };

            // The dialog always opens on index 1, whatever the profile holds.
            DifficultySwitcher.value = 1;
            text = _descriptions[DifficultySwitcher.value];

            base.Show(caption, text, callback);
        }
    }
}
