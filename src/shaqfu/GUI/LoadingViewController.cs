/*
 * Drives the in-game loading screen: background image, progress bar and a hint line split over
 * three labels. Show picks a random "LOADING_HINT_" key, and ShowPressAnyKey switches the key to
 * "CONTINUE" and hides the bar. Both store the key in _textKey, and SetHintText renders it again
 * on every input-source change, so the wording always matches the current platform.
 */
using UnityEngine;
using UnityEngine.UI;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Core;
using com.lordazo.DRAROLOR.RIS;

namespace com.lordazo.shaqfu.GUI
{
    public class LoadingViewController : BaseViewController
    {
        public UnityEngine.UI.Image Progress;
        public UnityEngine.UI.Text[] HintLabels;
        public RawImage Back;

        /// <summary>
        /// Key of the hint on screen; kept so SetHintText can re-render it when the input source
        /// changes.
        /// </summary>
        string _textKey = string.Empty;

        public void Show(Texture backImage, bool resetProgress = true)
        {
            if(null != backImage)
            {
                Back.texture = backImage;
            }
            // Reactivated here because ShowPressAnyKey hides the bar's parent.
            Progress.transform.parent.gameObject.SetActive(true);
            if(resetProgress)
            {
                SetLoadProgress(0);
            }
            Show();

            string[] keys = Localization.GetKeys("LOADING_HINT_");
            
            // Random.Range with int bounds excludes the upper bound, so the index falls in range.
            // With 3 keys, it gives 0, 1 or 2. An empty key list makes the index out of range.
            _textKey = keys[Random.Range(0, keys.Length)];
            
            SetHintText();
        }

        protected override void OnChangeInputSource(INPUT_SOURCE source)
        {
            base.OnChangeInputSource(source);
            SetHintText();
        }
        
        public void SetLoadProgress(float value)
        {
            Progress.fillAmount = value;
        }

        public void ShowPressAnyKey()
        {
            _textKey = "CONTINUE";
            SetHintText();
            Progress.transform.parent.gameObject.SetActive(false);
        }

        /// <summary>
        /// The console "CONTINUE" text is split with Loader.regex and always shows the "Jump"
        /// action icon. Every other text goes through Localization.SplitByAction: element 0 is
        /// leading text, element 1 an action name for the icon, element 2 trailing text. With one
        /// element only label 0 shows; with three all do.
        /// </summary>
        void SetHintText()
        {
            PLATFORM platform = ShaqFuGame.Instance.currentPlatform;
            if(platform == PLATFORM.PC && InputManager.Instance.currentInputSource == INPUT_SOURCE.GAMEPAD)
                platform = PLATFORM.XBOX;

            string value = Localization.GetValue(_textKey, platform);

            string[] values = null;
            if(_textKey == "CONTINUE")
            {
                if(platform == PLATFORM.XBOX || platform == PLATFORM.PLAY_STATION)
                {
                    values = new string[3];
                    
                    var match = Loader.regex.Match(value);
                    HintLabels[0].text = match.Groups[1].ToString();
                    HintLabels[1].text = match.Groups[2].ToString();
                    HintLabels[2].text = match.Groups[3].ToString();

                    // The middle label's parent holds the action icon; it is forced to "Jump" here
                    // rather than taken from the text.
                    HintLabels[1].transform.parent.GetComponent<ContextActionContainer>().SetAction("Jump");
                    HintLabels[1].transform.parent.gameObject.SetActive(true);
                    HintLabels[2].gameObject.SetActive(true);
                    return;
                }
            }
            
            values = Localization.SplitByAction(value);
            HintLabels[0].text = values[0];
            if(values.Length > 1)
            {
                HintLabels[1].transform.parent.GetComponent<ContextActionContainer>().SetAction(values[1]);
            }
            HintLabels[1].transform.parent.gameObject.SetActive(values.Length > 1);
            if(values.Length > 2)
            {
                HintLabels[2].text = values[2];
            }
            HintLabels[2].gameObject.SetActive(values.Length > 2);
        }
    }
}
