using System.Collections.Generic;

namespace com.lordazo.shaqfu.Model
{
	/// <summary>
	/// An exclamation set of exclamations.paramobj: every minTime..maxTime seconds one of the
	/// listed entities shouts, with the given chance, the sound trigger mapped to its entity name.
	/// </summary>
	public class ExclamationData
	{
		public float minTime;
		public float maxTime;
		public float chance;
		public Dictionary<string, string> items = new Dictionary<string, string>();
	}
}
