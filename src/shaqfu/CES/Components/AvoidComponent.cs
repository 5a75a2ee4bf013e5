using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// How an enemy answers the player's power attacks: within distance it takes order (only one
	/// such enemy when single is set); within contextDistance, and while the player's combo level
	/// is above powerIndex, a label shows it can be hit. AttackIndex is the attack entity the
	/// player just started (-1: none).
	/// </summary>
	public struct AvoidComponent : IDefaultValueComponent
	{
		public float distance;
		public float contextDistance;
		public int powerIndex;
		public bool single;
		public string order;

		public int AttackIndex { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			AttackIndex = -1;
		}
	}
}
