using UnityEngine;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Draws a laser as a lightning arc from the source to the target.
	/// </summary>
	public class LaserArcRender : ILaserRender
	{
		public ArcReactor_Arc ArcRenderer { get; set; }

		public void SetPosition(Vector3 source, Vector3 target)
		{
			if (null == ArcRenderer) return;
			ArcRenderer.shapePoints = new Vector3[] { source, target };
		}
	}
}
