using System;
using System.Collections.Generic;

namespace Events
{
	/// <summary>
	/// Global event bus. Any object can register a listener for a global event, and any object can
	/// dispatch one; every listener of that event is called at once, in the order they were added.
	/// </summary>
	public static class EventExtension
	{
		private static Dictionary<gEvents, List<Action<EventObject>>> listeners = new Dictionary<gEvents, List<Action<EventObject>>>();

		public static void AddGlobalEventListener(this object owner, gEvents eventType, Action<EventObject> callback)
		{
			List<Action<EventObject>> list;
			if (!listeners.TryGetValue(eventType, out list))
			{
				list = new List<Action<EventObject>>();
				listeners.Add(eventType, list);
			}

			list.Add(callback);
		}

		/// <summary>
		/// Listeners are called from a copy of the list, so one may add listeners while it runs.
		/// </summary>
		public static void DispatchGlobalEvent(this object sender, gEvents eventType)
		{
			List<Action<EventObject>> list;
			if (!listeners.TryGetValue(eventType, out list))
			{
				return;
			}

			EventObject eventObject = new EventObject(eventType, sender);
			foreach (Action<EventObject> callback in list.ToArray())
			{
				callback(eventObject);
			}
		}
	}
}
