namespace com.lordazo.DRAROLOR.CES.Components
{
	/// <summary>
	/// Marks an entity driven by AI. IsCreated tells a real component from an empty slot.
	/// </summary>
	public struct AIComponent : IDefaultValueComponent
	{
		public bool IsCreated { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			IsCreated = true;
		}
	}
}
