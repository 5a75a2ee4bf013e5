namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Brings a deactivated entity back after time seconds (Timer counts down; infinity: not
	/// armed).
	/// </summary>
	public struct RespawnComponent
	{
		public float time;

		public float Timer { get; set; }
	}
}
