using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Marks an entity that spawns effects at targets; IsCreated tells it from an empty slot.
	/// </summary>
	public struct EffectSpawnComponent : IDefaultValueComponent
	{
		public bool IsCreated { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			IsCreated = true;
		}
	}
}
