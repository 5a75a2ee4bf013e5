namespace com.lordazo.DRAROLOR.CES.Systems
{
	/// <summary>
	/// A system that also runs late in the frame.
	/// </summary>
	public interface IEntitySystemLate
	{
		void ProcessLate();
	}
}
