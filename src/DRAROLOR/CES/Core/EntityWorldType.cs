namespace com.lordazo.DRAROLOR.CES.Core
{
	/// <summary>
	/// The kind of entity world; worlds pass it as an int and name their containers after it.
	/// </summary>
	public enum EntityWorldType
	{
		Gameplay
	}
}
