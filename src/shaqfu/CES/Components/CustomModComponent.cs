namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Marks an entity that runs the custom mods (scaler, loot, finisher moves, walking).
	/// </summary>
	public struct CustomModComponent
	{
	}
}
