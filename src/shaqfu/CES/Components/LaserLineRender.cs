using UnityEngine;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Draws a laser as a straight line from the source to the target.
	/// </summary>
	public class LaserLineRender : ILaserRender
	{
		public LineRenderer LineRenderer { get; set; }

		public void SetPosition(Vector3 source, Vector3 target)
		{
			if (null == LineRenderer) return;
			LineRenderer.positionCount = 2;
			LineRenderer.SetPosition(0, source);
			LineRenderer.SetPosition(1, target);
		}
	}
}
