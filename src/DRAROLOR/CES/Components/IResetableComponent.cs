namespace com.lordazo.DRAROLOR.CES.Components
{
	/// <summary>
	/// A component that can clear its runtime state.
	/// </summary>
	public interface IResetableComponent
	{
		void Reset();
	}
}
