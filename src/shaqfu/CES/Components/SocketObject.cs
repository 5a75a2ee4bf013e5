namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// An item entity (attack or hitbox) created for an actor and parented to the child named
	/// SocketName (the actor's root when empty). Count is the number of hits of a multi-hit
	/// attack.
	/// </summary>
	public struct SocketObject
	{
		public string SocketName;
		public string ItemName;
		public int Count;
	}
}
