namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Marks the entity whose state the player HUD shows.
	/// </summary>
	public struct PlayerUIComponent
	{
	}
}
