using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace com.lordazo.shaqfu.GUI
{
	/// <summary>
	/// Gallery entry button with an icon; onSelect runs each time the entry gets selected.
	/// </summary>
	public class BestiaryButton : SelectablePlus
	{
		public RawImage Icon;

		/// <summary>
		/// The thin frame drawn around the icon while showThinOutline is set.
		/// </summary>
		public GameObject ThinOutline;

		/// <summary>
		/// Whether the entry is open to the player; a closed one shows as locked.
		/// </summary>
		public bool opened;
		public bool showThinOutline;

		public UnityEvent onSelect = new UnityEvent();

		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);

			onSelect.Invoke();
		}

		protected override void DoStateTransition(SelectionState state, bool instant)
		{
			base.DoStateTransition(state, instant);

			if (null != ThinOutline)
			{
				ThinOutline.SetActive(showThinOutline);
			}
		}
	}
}
