namespace com.lordazo.DRAROLOR.CES.Components
{
	/// <summary>
	/// A component that keeps bounds and a base value per parameter, as given by the parameter's
	/// min, max and baseValue in the data.
	/// </summary>
	public interface IMinMaxComponent
	{
		void SetMinMax(string paramName, float min, float max);
		void SetBaseValue(string paramName, object value);
	}
}
