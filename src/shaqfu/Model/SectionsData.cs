using System.Collections.Generic;

namespace com.lordazo.shaqfu.Model
{
	/// <summary>
	/// The credits of credits.paramobj, section by section.
	/// </summary>
	public class SectionsData
	{
		public List<SectionData> sections = new List<SectionData>();
	}
}
