using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// A pickup. After generationTime seconds (GenerationTimer) it homes in at moveSpeed on the
	/// player once within pickupRadius (TargetId, -1: none) and gives health and energy; alert,
	/// cutscene and cameraOnTarget are played on pickup. acceptTypes limits who can take it.
	/// </summary>
	public struct LootComponent : IDefaultValueComponent, IResetableComponent
	{
		public float generationTime;
		public float dy;
		public float pickupRadius;
		public float health;
		public float energy;
		public float moveSpeed;
		public string[] acceptTypes;
		public string alert;
		public bool cameraOnTarget;
		public string cutscene;

		public float GenerationTimer { get; set; }
		public int TargetId { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			Reset();
		}

		public void Reset()
		{
			TargetId = -1;
			GenerationTimer = generationTime;
		}
	}
}
