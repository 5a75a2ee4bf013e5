namespace com.lordazo.DRAROLOR.CES.Components
{
	/// <summary>
	/// Deactivates its entity once delay seconds have passed, or, with destroyInvisible, once it
	/// can no longer be seen (invisibleTreshold is the margin used when it has no renderer).
	/// DestroyTimeout counts the time already passed.
	/// </summary>
	public struct AutoDestroyComponent
	{
		public float delay;
		public bool destroyInvisible;
		public float invisibleTreshold;

		public float DestroyTimeout { get; set; }
	}
}
