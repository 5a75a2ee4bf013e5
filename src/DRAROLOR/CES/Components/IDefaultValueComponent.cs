namespace com.lordazo.DRAROLOR.CES.Components
{
	/// <summary>
	/// A component that sets its own defaults once its data has been applied.
	/// </summary>
	public interface IDefaultValueComponent
	{
		void ApplyDefault(int entityIndex = -1);
	}
}
