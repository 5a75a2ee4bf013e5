namespace com.lordazo.DRAROLOR.Core
{
	/// <summary>
	/// How a setting takes effect: Instant settings apply and save at once, Slider settings wait
	/// for ApplyChanges. Unknown is used for a name that is not in the settings.
	/// </summary>
	public enum ParamTypes
	{
		Unknown,
		Instant,
		Slider
	}
}
