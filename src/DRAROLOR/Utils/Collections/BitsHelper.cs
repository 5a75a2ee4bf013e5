namespace com.lordazo.DRAROLOR.Utils.Collections
{
	/// <summary>
	/// Bit tests on flag values.
	/// </summary>
	public static class BitsHelper
	{
		/// <summary>
		/// True when value and flag share at least one set bit; a flag of 0 is never set.
		/// </summary>
		public static bool IsSetLong(ulong value, ulong flag)
		{
			return (value & flag) != 0;
		}
	}
}
