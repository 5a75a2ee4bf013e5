using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Links a spawner (ChildIndexes: the entities it spawned) and a spawned entity (ParentIndex,
	/// -1 when none).
	/// </summary>
	public struct DependComponent : IDefaultValueComponent
	{
		public int ParentIndex { get; set; }
		public List<int> ChildIndexes { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			if (ChildIndexes == null) ChildIndexes = new List<int>();
			ParentIndex = -1;
		}

		/// <summary>
		/// The first child, or -1 when there is none.
		/// </summary>
		public int GetFirstChild()
		{
			return (ChildIndexes != null && ChildIndexes.Count > 0) ? ChildIndexes[0] : -1;
		}
	}
}
