using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// The finisher zones an entity stands in. FinisherZone is the zone it entered first and is
	/// still in, or -1.
	/// </summary>
	public struct FinisherCollectorComponent : IDefaultValueComponent
	{
		public List<int> ZoneIndexes { get; set; }

		public int FinisherZone
		{
			get { return (ZoneIndexes != null && ZoneIndexes.Count > 0) ? ZoneIndexes[0] : -1; }
		}

		public void ApplyDefault(int entityIndex = -1)
		{
			if (ZoneIndexes == null) ZoneIndexes = new List<int>();
			else ZoneIndexes.Clear();
		}

		public void AddFinisherZoneIndex(int zoneIndex)
		{
			if (ZoneIndexes == null) ZoneIndexes = new List<int>();
			if (!ZoneIndexes.Contains(zoneIndex)) ZoneIndexes.Add(zoneIndex);
		}

		public void RemoveFinisherZoneIndex(int zoneIndex)
		{
			if (ZoneIndexes == null) return;
			ZoneIndexes.Remove(zoneIndex);
		}
	}
}
