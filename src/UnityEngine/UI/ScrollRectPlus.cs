using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// <summary>
	/// Scroll view that snaps to one item at a time. Items are the active children of the content;
	/// selectedIndex counts them from the first one, and the view eases to the selected item.
	/// </summary>
	[AddComponentMenu("UI/Scroll Rect Plus", 37)]
	public class ScrollRectPlus : ScrollRect
	{
		[Serializable]
		public class SelectedChangedEvent : UnityEvent<int> {}

		[SerializeField]
		private SelectedChangedEvent m_OnSelectedChanged = new SelectedChangedEvent();

		/// <summary>
		/// How fast the view eases to the selected item; higher is faster.
		/// </summary>
		[SerializeField]
		private float m_SnapSpeed = 10f;

		[SerializeField]
		private Button m_NextButton;

		[SerializeField]
		private Button m_PrevButton;

		private int m_SelectedIndex;

		protected ScrollRectPlus()
		{}

		/// <summary>
		/// Raised with the new index whenever the selected item changes.
		/// </summary>
		public SelectedChangedEvent onSelectedChanged
		{
			get { return m_OnSelectedChanged; }
			set { m_OnSelectedChanged = value; }
		}

		public int selectedIndex
		{
			get { return m_SelectedIndex; }
		}

		/// <summary>
		/// A click on this button selects the next item; the button is released when replaced.
		/// </summary>
		public Button nextButton
		{
			get { return m_NextButton; }
			set
			{
				if (m_NextButton == value)
					return;

				if (null != m_NextButton)
					m_NextButton.onClick.RemoveListener(SelectNext);
				m_NextButton = value;
				if (null != m_NextButton && isActiveAndEnabled)
					m_NextButton.onClick.AddListener(SelectNext);
			}
		}

		/// <summary>
		/// A click on this button selects the previous item; the button is released when replaced.
		/// </summary>
		public Button prevButton
		{
			get { return m_PrevButton; }
			set
			{
				if (m_PrevButton == value)
					return;

				if (null != m_PrevButton)
					m_PrevButton.onClick.RemoveListener(SelectPrev);
				m_PrevButton = value;
				if (null != m_PrevButton && isActiveAndEnabled)
					m_PrevButton.onClick.AddListener(SelectPrev);
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			if (null != m_NextButton)
				m_NextButton.onClick.AddListener(SelectNext);
			if (null != m_PrevButton)
				m_PrevButton.onClick.AddListener(SelectPrev);
		}

		protected override void OnDisable()
		{
			if (null != m_NextButton)
				m_NextButton.onClick.RemoveListener(SelectNext);
			if (null != m_PrevButton)
				m_PrevButton.onClick.RemoveListener(SelectPrev);

			base.OnDisable();
		}

		private void SelectNext()
		{
			SetSelectedIndex(m_SelectedIndex + 1);
		}

		private void SelectPrev()
		{
			SetSelectedIndex(m_SelectedIndex - 1);
		}

		/// <summary>
		/// The index is held within the items; the event is raised only on a change.
		/// </summary>
		private void SetSelectedIndex(int index)
		{
			index = Mathf.Clamp(index, 0, Mathf.Max(itemCount - 1, 0));
			if (index == m_SelectedIndex)
				return;

			m_SelectedIndex = index;
			m_OnSelectedChanged.Invoke(m_SelectedIndex);
		}

		private int itemCount
		{
			get
			{
				if (null == content)
					return 0;

				int count = 0;
				for (int i = 0; i < content.childCount; i++)
				{
					if (content.GetChild(i).gameObject.activeSelf)
						count++;
				}
				return count;
			}
		}

		/// <summary>
		/// Scroll position of the selected item, 0 for the first item and 1 for the last, along
		/// the scroll direction.
		/// </summary>
		private float selectedPosition
		{
			get
			{
				int count = itemCount;
				return count > 1 ? (float)m_SelectedIndex / (count - 1) : 0f;
			}
		}

		protected override void LateUpdate()
		{
			base.LateUpdate();

			if (null == content)
				return;

			float t = Mathf.Clamp01(Time.unscaledDeltaTime * m_SnapSpeed);
			// Vertical positions run from 1 at the top to 0 at the bottom, and the first item is
			// at the top.
			if (horizontal)
				horizontalNormalizedPosition = Mathf.Lerp(horizontalNormalizedPosition, selectedPosition, t);
			else if (vertical)
				verticalNormalizedPosition = Mathf.Lerp(verticalNormalizedPosition, 1f - selectedPosition, t);
		}
	}
}
