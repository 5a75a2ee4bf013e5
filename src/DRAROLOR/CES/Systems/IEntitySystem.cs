namespace com.lordazo.DRAROLOR.CES.Systems
{
	/// <summary>
	/// A system of the entity world. The world and the SystemManager call the systems through
	/// EntitySystem itself, so this names the role and adds no members.
	/// </summary>
	public interface IEntitySystem
	{
	}
}
