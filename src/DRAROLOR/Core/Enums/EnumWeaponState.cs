namespace com.lordazo.DRAROLOR.Core.Enums
{
	/// <summary>
	/// The values of the animator's "Armed" integer; UNARMED is 0, an actor holding no weapon.
	/// </summary>
	public enum EnumWeaponState
	{
		UNARMED = 0
	}
}
