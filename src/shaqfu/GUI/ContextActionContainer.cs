/*
 * Shows the prompt for one named action on an on-screen button. SetAction stores the name and
 * refreshes the prompt at once, and the prompt is refreshed again whenever InputManager reports a
 * change of input source while the object is enabled. A refresh puts the game's display name in
 * Label with the second cached font at size 160. It also hides the "Back" and "Button" children
 * and sets the parent layout's spacing to zero.
 */
using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.RIS;
using com.lordazo.DRAROLOR.RMS;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Model;
using com.lordazo.shaqfu.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace com.lordazo.shaqfu.GUI
{
    public class ContextActionContainer : MonoBehaviour
    {
        [SerializeField]
        private Text Label;

        /// <summary>
        /// Holds the "Back" and "Button" children found in Awake; either slot stays null when that
        /// child is missing, so every use checks it first.
        /// </summary>
        private GameObject[] _toHide;
        private string _actionName;

        /// <summary>
        /// Loaded on first access and then shared by every instance; because of the `as` casts, a
        /// resource that fails to load leaves a null entry.
        /// </summary>
        private static Font[] _fonts = null;
        public static Font[] fonts {
            get {
                if (_fonts == null)
                {
                    _fonts = new Font[] {
                            ResourceManager.LoadUnityResource(@"GUI/Fonts/TTSupermolot-Black", typeof(Font)) as Font,
                            ResourceManager.LoadUnityResource(@"GUI/Fonts/XboxOneFont", typeof(Font)) as Font,
                            ResourceManager.LoadUnityResource(@"GUI/Fonts/PS4Font", typeof(Font)) as Font
                    };
                }
                return _fonts; }
        }

        public RectTransform RectTransform { get; private set; }

        public Image BackImage { get; private set; }

        public void Awake()
        {
            // The `as` cast leaves this null when the transform is not a RectTransform, and the
            // refresh reads its parent.
            RectTransform = (transform as RectTransform);
            BackImage = GetComponent<Image>();

            _toHide = new GameObject[2];
            Transform tr = transform.Find("Back");
            if (null != tr) _toHide[0] = tr.gameObject;
            tr = transform.Find("Button");
            if (null != tr) _toHide[1] = tr.gameObject;

            // Overflow lets the size-160 text draw past the label's rect vertically instead of
            // being cut off.
            Label.verticalOverflow = VerticalWrapMode.Overflow;
        }

        public int EntityIndex { get; set; }

        public void SetAction(string actionName)
        {
            _actionName = actionName;
            // Refreshing here means the label is filled as soon as an action is set, without
            // waiting for the next input-source change.
            OnChangeInputSource(InputManager.Instance.currentInputSource);
        }

        public void OnEnable()
        {
            // Paired with the removal in OnDisable, so a disabled prompt gets no refresh calls.
            InputManager.Instance.OnChangeInputSource += OnChangeInputSource;
        }

        public void OnDisable()
        {
            InputManager.Instance.OnChangeInputSource -= OnChangeInputSource;
        }

		private void OnChangeInputSource(INPUT_SOURCE inputSource)
        {
            // Before SetAction has been given a non-empty name, a refresh leaves the label
            // untouched.
            if (string.IsNullOrEmpty(_actionName)) return;

            Label.text = ShaqFuGame.Instance.GetActionName(_actionName);
            Label.font = fonts[1];
            Label.fontSize = 160;

            if (null != _toHide[0]) _toHide[0].SetActive(false);
            if (null != _toHide[1]) _toHide[1].SetActive(false);

            var hlg = RectTransform.parent.GetComponent<HorizontalLayoutGroup>();
            if(null != hlg) hlg.spacing = 0f;
        }
    }
}
