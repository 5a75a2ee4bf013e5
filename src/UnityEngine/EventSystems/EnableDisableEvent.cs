/*
 * Runs UnityEvents from an inspector-edited list when this component is enabled or disabled.
 * OnEnable and OnDisable each call Execute, which invokes the entries whose eventID matches, in
 * list order.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace UnityEngine.EventSystems {
	public class EnableDisableEvent : MonoBehaviour {
		public enum EventTriggerType {
			Enable  = 0,
			Disable = 1
		}

		[System.Serializable]
		public class TriggerEvent : UnityEvent {
		}

		[System.Serializable]
		public class Entry {
			public EventTriggerType eventID;
			public TriggerEvent callback = new TriggerEvent ();
		}

		/// <summary>
		/// FormerlySerializedAs keeps entries that were saved under the old field name.
		/// </summary>
		[FormerlySerializedAs("delegates")]
		[SerializeField]
		private List<Entry> m_Delegates;
		public List<Entry> triggers {
			get {
				// Serialized data can leave the list null, so the getter creates it on first
				// access.
				if (m_Delegates == null) {
					m_Delegates = new List<Entry>();
				}
				return m_Delegates;
			}
			set {
				m_Delegates = value;
			}
		}

		private void Execute(EventTriggerType id) {
			// The count is read once, before the loop starts.
			for (int i = 0, imax = triggers.Count; i < imax; ++i) {
				Entry ent = triggers[i];
				if (ent.eventID == id && ent.callback != null) {
					ent.callback.Invoke();
				}
			}
		}

		public void OnEnable() {
			this.Execute(EventTriggerType.Enable);
		}

		public void OnDisable() {
			this.Execute(EventTriggerType.Disable);
		}
	}
}
