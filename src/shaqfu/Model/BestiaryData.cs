using System.Collections.Generic;

namespace com.lordazo.shaqfu.Model
{
	/// <summary>
	/// One titled row of the gallery; type ("enemies", "movies" or "special") picks its tab.
	/// </summary>
	public class BestiaryData
	{
		public string name;
		public string type;
		public List<BestiarySection> Sections = new List<BestiarySection>();
	}
}
