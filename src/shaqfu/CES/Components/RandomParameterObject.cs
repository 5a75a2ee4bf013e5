namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// A random whole number between Min and Max (both included); Value is the current roll.
	/// </summary>
	public class RandomParameterObject
	{
		public int Min;
		public int Max;
		public int Value;
	}
}
