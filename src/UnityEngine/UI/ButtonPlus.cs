/*
 * A click button built on SelectablePlus. Left clicks and submit events both go through Press,
 * which fires onClick only while the component is active and interactable. Submit also shows the
 * Pressed state for one color fade duration and then goes back to the current selection state.
 */
using System;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/Button", 30)]
	public class ButtonPlus : SelectablePlus, IPointerClickHandler, ISubmitHandler {
		[Serializable]
		public class ButtonClickedEvent : UnityEvent {}

		// Event delegates triggered on click.
		[FormerlySerializedAs("onClick")]
		[SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		protected ButtonPlus()
		{}

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		private void Press()
		{
			if (!IsActive() || !IsInteractable())
				return;

			m_OnClick.Invoke();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;

			Press();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			Press();

			// This is checked again after Press because a click listener may have disabled the
			// button.
			if (!IsActive() || !IsInteractable())
				return;

			DoStateTransition (SelectionState.Pressed, false);
			StartCoroutine (OnFinishSubmit());
		}

		/// <summary>
		/// The wait uses unscaled time, so the Pressed state still clears when Time.timeScale is 0.
		/// </summary>
		private IEnumerator OnFinishSubmit()
		{
			var fadeTime = colors.fadeDuration;
			var elapsedTime = 0f;
			
			while (elapsedTime < fadeTime)
			{
				elapsedTime += Time.unscaledDeltaTime;
				yield return null;
			}

			DoStateTransition(currentSelectionState, false);
		}
	}
}
