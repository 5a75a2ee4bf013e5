namespace Events
{
	/// <summary>
	/// What a global event listener receives: the event and the object that dispatched it.
	/// </summary>
	public class EventObject
	{
		public EventObject(gEvents type, object sender)
		{
			Type = type;
			Sender = sender;
		}

		public gEvents Type { get; private set; }
		public object Sender { get; private set; }
	}
}
