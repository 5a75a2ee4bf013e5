/*
 * A button that never keeps the selection itself. On pointer down it runs the normal press and
 * then passes the selection to the nearest select handler above it, or back to whatever was
 * selected before.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class ButtonNotSelectable : Button {
		public override void OnPointerDown(PointerEventData eventData) {
			// This is captured before the base press, which may change the selection.
			GameObject selected = EventSystem.current.currentSelectedGameObject;

			base.OnPointerDown(eventData);

			GameObject parentItem = transform.parent == null ? null : ExecuteEvents.GetEventHandler<ISelectHandler>(transform.parent.gameObject);
			            
			EventSystem.current.SetSelectedGameObject(parentItem != null ? parentItem : selected, eventData);
		}

		public override void Select() {
			//NOTE: So that we should block it.
		}
	}
}
