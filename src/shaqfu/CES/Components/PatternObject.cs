using System.Collections.Generic;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// A spawn pattern of a ZoneSpawnComponent. Type "random", "aim" or "aimDepth" spawns Count
	/// objects; an empty Type spawns one object per grid cell in Values (x cell, z cell). Period is
	/// the time between two objects; EntityNames, when given, are used in turn.
	/// </summary>
	public class PatternObject
	{
		public string Type;
		public string[] EntityNames;
		public List<KeyValuePair<int, int>> Values = new List<KeyValuePair<int, int>>();
		public int Count;
		public float Period;
	}
}
