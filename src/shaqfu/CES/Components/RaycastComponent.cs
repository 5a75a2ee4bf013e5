using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.shaqfu.Utils.Collections;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// A ray (or sphere cast when radius is above 0) cast forward from the entity at (dx, dy) over
	/// distance, against targetLayer. Each frame Entities holds the actors hit, and DistanceMin /
	/// DistanceMax their nearest and farthest distance.
	/// </summary>
	public struct RaycastComponent : IDefaultValueComponent
	{
		public float dx;
		public float dy;
		public float distance;
		public float radius;
		public string targetLayer;

		public int TargetLayer { get; set; }
		public bool WasHit { get; set; }
		public ReuseList<int> Entities { get; set; }
		public float DistanceMin { get; set; }
		public float DistanceMax { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			if (Entities == null)
			{
				Entities = new ReuseList<int>(16, 16);
			}
			DistanceMin = float.PositiveInfinity;
			DistanceMax = float.NegativeInfinity;
		}
	}
}
