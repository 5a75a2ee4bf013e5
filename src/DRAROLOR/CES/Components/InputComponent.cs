namespace com.lordazo.DRAROLOR.CES.Components
{
	/// <summary>
	/// Marks the entity that reads the player's input.
	/// </summary>
	public struct InputComponent
	{
	}
}
