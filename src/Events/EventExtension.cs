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
		private class Listener
		{
			public object owner;
			public Action<EventObject> callback;
		}

		private static Dictionary<gEvents, List<Listener>> listeners = new Dictionary<gEvents, List<Listener>>();

		public static void AddGlobalEventListener(this object owner, gEvents eventType, Action<EventObject> callback)
		{
			List<Listener> list;
			if (!listeners.TryGetValue(eventType, out list))
			{
				list = new List<Listener>();
				listeners.Add(eventType, list);
			}

			list.Add(new Listener() { owner = owner, callback = callback });
		}

		/// <summary>
		/// Listeners are called from a copy of the list, so one may add listeners while it runs.
		/// </summary>
		public static void DispatchGlobalEvent(this object sender, gEvents eventType)
		{
			List<Listener> list;
			if (!listeners.TryGetValue(eventType, out list))
			{
				return;
			}

			EventObject eventObject = new EventObject(eventType, sender);
			foreach (Listener listener in list.ToArray())
			{
				listener.callback(eventObject);
			}
		}
	}
}
