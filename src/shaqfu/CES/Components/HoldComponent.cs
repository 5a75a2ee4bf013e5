using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// A grab, on both sides: the holder has TargetIndex, the held one HolderIndex. The hold lasts
	/// while Timer is above 0 (-1 ends it); KickCount is the number of attacks left, and the
	/// replace orders remap the holder's orders meanwhile (the Final ones for the last kick).
	/// </summary>
	public struct HoldComponent : IDefaultValueComponent
	{
		public bool IsCreated { get; set; }
		public float Timer { get; set; }
		public int KickCount { get; set; }
		public int TargetIndex { get; set; }
		public int HolderIndex { get; set; }
		public int AttackIndex { get; set; }
		public Joint Joint { get; set; }
		public Dictionary<string, string> replaceBattleOrders;
		public Dictionary<string, string> replaceBattleOrdersFinal;

		public void ApplyDefault(int entityIndex = -1)
		{
			Timer = -1f;
			TargetIndex = -1;
			HolderIndex = -1;
			AttackIndex = -1;
			IsCreated = true;
		}

		public bool IsActive()
		{
			return Timer > 0;
		}
	}
}
