using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// A laser attack drawn from the entity to its first dependent child: renderType "line"
	/// (also when empty) or "arc"; it starts hurting after startDelay seconds (StartTimer). The
	/// ray hits the layers of targetLayers, or targetLayer when no list is given.
	/// </summary>
	public struct LaserComponent : IDefaultValueComponent
	{
		public string renderType;
		public float startDelay;
		public string[] targetLayers;
		public string targetLayer;

		public ILaserRender LaserRender { get; set; }
		public float StartTimer { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			StartTimer = startDelay;
		}
	}
}
