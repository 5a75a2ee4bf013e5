namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Marks a destructible entity.
	/// </summary>
	public struct DestructionComponent
	{
	}
}
