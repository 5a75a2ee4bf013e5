using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Picks one of a list of captions: value is the index of the caption shown in the label.
	/// Left and right, or the two arrow buttons, step through the list without wrapping.
	/// </summary>
	[AddComponentMenu("UI/Switcher", 35)]
	public class Switcher : SelectablePlus
	{
		[Serializable]
		public class SwitcherEvent : UnityEvent<int> {}

		[SerializeField]
		private Text m_Label;

		[SerializeField]
		private Button m_PrevButton;

		[SerializeField]
		private Button m_NextButton;

		[SerializeField]
		private string[] m_Values = new string[0];

		[SerializeField]
		private int m_Value;

		// Raised with the new index when the value is changed by the user or through value.
		[SerializeField]
		private SwitcherEvent m_OnValueChanged = new SwitcherEvent();

		protected Switcher()
		{}

		public SwitcherEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public string[] values
		{
			get { return m_Values; }
			set
			{
				m_Values = value;
				UpdateVisuals();
			}
		}

		public int value
		{
			get { return m_Value; }
			set { Set(value, true); }
		}

		/// <summary>
		/// Sets the value without raising onValueChanged.
		/// </summary>
		public void SetManualValue(int input)
		{
			Set(input, false);
		}

		/// <summary>
		/// Sets the captions without raising onValueChanged; the label shows the new caption only
		/// when updateLabel is set.
		/// </summary>
		public void SetValuesManual(string[] newValues, bool updateLabel = true)
		{
			m_Values = newValues;
			if (updateLabel)
				UpdateVisuals();
		}

		/// <summary>
		/// The label always shows the caption of the value; onValueChanged is raised only on a
		/// change.
		/// </summary>
		protected virtual void Set(int input, bool sendCallback)
		{
			bool changed = m_Value != input;
			m_Value = input;

			UpdateVisuals();

			if (changed && sendCallback)
				m_OnValueChanged.Invoke(m_Value);
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			if (null != m_PrevButton)
				m_PrevButton.onClick.AddListener(Prev);
			if (null != m_NextButton)
				m_NextButton.onClick.AddListener(Next);

			UpdateVisuals();
		}

		protected override void OnDisable()
		{
			if (null != m_PrevButton)
				m_PrevButton.onClick.RemoveListener(Prev);
			if (null != m_NextButton)
				m_NextButton.onClick.RemoveListener(Next);

			base.OnDisable();
		}

		private void Prev()
		{
			if (!IsActive() || !IsInteractable())
				return;

			if (m_Value > 0)
				Set(m_Value - 1, true);
		}

		private void Next()
		{
			if (!IsActive() || !IsInteractable())
				return;

			if (null != m_Values && m_Value < m_Values.Length - 1)
				Set(m_Value + 1, true);
		}

		/// <summary>
		/// Left and right change the value; up and down move the selection as usual.
		/// </summary>
		public override void OnMove(AxisEventData eventData)
		{
			switch (eventData.moveDir)
			{
				case MoveDirection.Left:
					Prev();
					break;
				case MoveDirection.Right:
					Next();
					break;
				default:
					base.OnMove(eventData);
					break;
			}
		}

		private void UpdateVisuals()
		{
			if (null == m_Label)
				return;

			m_Label.text = (null != m_Values && m_Value >= 0 && m_Value < m_Values.Length) ? m_Values[m_Value] : string.Empty;
		}
	}
}
