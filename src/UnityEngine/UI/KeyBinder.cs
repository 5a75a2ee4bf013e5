/*
 * A selectable field that captures a key press as its bound KeyCode. Clicking or submitting starts
 * binding and shows "???". OnGUI takes the next allowed key down, or Escape to cancel, and then
 * sets _stopBinding. Update clears both flags on the next frame, and deselecting cancels binding.
 * The label shows keyCodeToString's result or, without it, the enum name split into words.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Button", 30)]
    public class KeyBinder : SelectablePlus, IPointerClickHandler, ISubmitHandler, ICanvasElement
    {
        [Serializable]
        public class BindEvent : UnityEvent<KeyCode> { }

        [SerializeField]
        private Text m_Label;

        [SerializeField]
        private KeyCode m_Value = KeyCode.None;

        /// <summary>
        /// When this is null, UpdateVisuals falls back to the regex-formatted enum name.
        /// </summary>
        private Func<KeyCode, string> m_KeyCodeToString;

        #region property

        protected KeyBinder()
        { }

        // Event delegates triggered when the bound key changes.
        [FormerlySerializedAs("onClick")]
        [SerializeField]
        private BindEvent m_OnValueChanged = new BindEvent();

        public Text label
        {
            get { return m_Label; }
            // The label is refreshed only when SetClass reports a change.
            set { if (SetPropertyUtilityPublic.SetClass(ref m_Label, value)) UpdateVisuals(); }
        }

        public BindEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public KeyCode value    
        {
            set { Set(value); }
            get { return m_Value; }
        }

        public Func<KeyCode, string> keyCodeToString
        {
            get { return m_KeyCodeToString; }
            set { if (SetPropertyUtilityPublic.SetClass(ref m_KeyCodeToString, value)) UpdateVisuals(); }
        }
        #endregion

        public void Set(KeyCode input)
        {
            Set(input, true);
        }

        // Set the value, optionally invoking the onValueChanged callback.
        public virtual void Set(KeyCode input, bool sendCallback)
        {
            // Setting the current key again does nothing: no label refresh and no callback.
            if (m_Value == input)
                return;

            m_Value = input;

            UpdateVisuals();

            if (sendCallback)
                m_OnValueChanged.Invoke(m_Value);
        }

		/// <summary>
		/// While waiting for a key.
		/// </summary>
		private bool _binding;
		/// <summary>
		/// Set after a key is taken. It holds until the next Update, so a click or submit arriving
		/// in the meantime cannot start a new bind.
		/// </summary>
		private bool _stopBinding;
		/// <summary>
		/// This is true in both phases, including the frame after a key is taken.
		/// </summary>
		public bool isBinding {
			get {
				return _binding || _stopBinding;
			}
		}

		/// <summary>
		/// Pressing one of these is ignored, and binding stays open for another key.
		/// </summary>
		private static List<KeyCode> unallowedKeyCodes =
            new List<KeyCode>() {
                KeyCode.LeftCommand,
                KeyCode.RightCommand,
                KeyCode.LeftWindows,
                KeyCode.RightWindows,
                KeyCode.Menu,
                KeyCode.Numlock,
                KeyCode.CapsLock,
                KeyCode.ScrollLock,
                KeyCode.Print
            };

        private void StartBind()
        {
            // A bind that is already running, or has just finished, is not restarted.
            if (!IsActive() || !IsInteractable() || _binding || _stopBinding)
                return;

            _binding = true;

            if (null != m_Label) {
                m_Label.text = "???";
            }

            DoStateTransition(SelectionState.Pressed, false);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            StartBind();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
                return;

            StartBind();
        }

        protected override void DoStateTransition(SelectionState state, bool instant)
        {
			// While waiting for a key the Pressed look is kept whatever state is asked for. After
			// capture the requested state passes through.
			if(_binding && !_stopBinding) {
				state = SelectionState.Pressed;
			}

            base.DoStateTransition(state, instant);
        }

        /// <summary>
        /// OnGUI can run several times per frame. Setting _stopBinding stops any further key events
        /// in the same frame from being taken.
        /// </summary>
        public void OnGUI() {
			if (_binding && !_stopBinding && Event.current != null) {
				if (Event.current.type == EventType.KeyDown) {
					KeyCode key = Event.current.keyCode;
					if (unallowedKeyCodes.Contains(key)) return;
					// Escape ends binding and leaves the value as it was.
					if (key == KeyCode.Escape) {} else {
						Set(key);
					}
					
					_stopBinding = true;
					// This is called directly because Set skips the label refresh when the key is
					// unchanged, and the label would otherwise still show "???".
					UpdateVisuals();
					DoStateTransition(SelectionState.Selected, false);				
				}
			}
		}

		public void Update() {
			if (_stopBinding) {
				_stopBinding = false;
				_binding = false;
			}
		}

		public override void OnMove(AxisEventData eventData)
		{
			// Navigation is blocked while binding, so arrow keys reach OnGUI as bindable keys and
			// do not move the selection.
			if (_binding) {} else {
				base.OnMove(eventData);
			}
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			// Leaving the field cancels any pending bind and puts the bound key's name back in
			// place of "???".
			_binding = false;
			_stopBinding = false;
			UpdateVisuals();
			base.OnDeselect(eventData);
		}

		public virtual void Rebuild(CanvasUpdate executing) {}

        // Layout has been completed.
		public virtual void LayoutComplete() {}

        // Update has been completed.
		public virtual void GraphicUpdateComplete() {}

		/// <summary>
		/// The explicit implementation returns the component's own transform.
		/// </summary>
		Transform ICanvasElement.transform {
			get {
				return transform;
			}
		}
		bool ICanvasElement.IsDestroyed() {
			return IsDestroyed();
		}

        private void UpdateVisuals()
        {
            if (null != m_Label) {
                // The first pattern splits a lowercase letter from a following capital or digit,
                // and the second splits a digit from a following capital. For example,
                // Joystick1Button0 becomes "Joystick 1Button 0" and then "Joystick 1 Button 0".
                m_Label.text = m_KeyCodeToString != null ? m_KeyCodeToString(m_Value)
                    : Regex.Replace(Regex.Replace(m_Value.ToString(), "([a-z])([A-Z0-9])", "$1 $2"), "([0-9])([A-Z])", "$1 $2");
            }
        }
    }
}
