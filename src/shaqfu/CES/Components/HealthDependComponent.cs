using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Ties a spawned entity to an actor (ActorId, -1: none): it goes when the actor dies.
	/// </summary>
	public struct HealthDependComponent : IDefaultValueComponent
	{
		public int ActorId { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			ActorId = -1;
		}
	}
}
