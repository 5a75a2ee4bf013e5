namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Marks an attack entity whose hit lets the actor counter (AttackBack mod).
	/// </summary>
	public struct AttackBackComponent
	{
	}
}
