using System.Collections.Generic;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// One resource grant: Amount of Key changed or set (GenerationType) in the "global" pool
	/// (also when TargetManaPool is empty) or the "entity" pool of the target. A non-empty
	/// FilterList includes or excludes (FilterType) dirty flags by their type.
	/// </summary>
	public class ResourceGenerationObject
	{
		public string Key;
		public int Amount;
		public ResourceGenerationType GenerationType;
		public ResourceGenerationFilterType FilterType;
		public List<string> FilterList;
		public string TargetManaPool;
	}
}
