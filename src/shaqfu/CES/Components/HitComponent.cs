using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// A hitbox. ActorId is the actor it belongs to (-1: none). handleAttacks, when given, lists
	/// the only attacks that can hit it; ownPivot makes a raycast hit report the hitbox's own
	/// position rather than its actor's.
	/// </summary>
	public struct HitComponent : IDefaultValueComponent
	{
		public CollisionMask Mask;
		public string[] handleAttacks;
		public bool ownPivot;

		public int ActorId { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			ActorId = -1;
		}

		public bool HasHandleAttacks()
		{
			return handleAttacks != null && handleAttacks.Length > 0;
		}
	}
}
