using com.lordazo.shaqfu.CES.Structs;
using com.lordazo.shaqfu.Utils.Collections;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// The player's context actions of this frame: Entities (target -> battle order) and
	/// FinisherEntities (target -> finisher order), rebuilt every frame; the first entry of each is
	/// the one offered. ReplaceOrder is the order that replaces a plain attack while a target in
	/// targetNames (any when empty) has at most replaceHealthThreshold health; by default it is
	/// replaceOrder. collectorName is the hitbox whose contacts count the nearby actors.
	/// </summary>
	public struct ContextActionComponent
	{
		public float replaceHealthThreshold;
		public string[] targetNames;
		public string collectorName;
		public string replaceOrder;

		public ReuseList<SimpleKeyValue<int, string>> Entities { get; set; }
		public ReuseList<SimpleKeyValue<int, string>> FinisherEntities { get; set; }
		public string ReplaceOrder { get; set; }

		public bool HasEntities
		{
			get { return Entities != null && Entities.Total > 0; }
		}

		public int TargetEntityIndex
		{
			get { return HasEntities ? Entities.InnerList[0].Key : -1; }
		}

		public string BattleOrder
		{
			get { return HasEntities ? Entities.InnerList[0].Value : null; }
		}

		public int TargetFinisherEntityIndex
		{
			get { return (FinisherEntities != null && FinisherEntities.Total > 0) ? FinisherEntities.InnerList[0].Key : -1; }
		}

		public string FinisherBattleOrder
		{
			get { return (FinisherEntities != null && FinisherEntities.Total > 0) ? FinisherEntities.InnerList[0].Value : null; }
		}

		public string GetOrder()
		{
			return replaceOrder;
		}
	}
}
