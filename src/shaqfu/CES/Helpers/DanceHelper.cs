using com.lordazo.shaqfu.CES.Components;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Helpers
{
	/// <summary>
	/// Timing checks of the dance moves.
	/// </summary>
	public static class DanceHelper
	{
		/// <summary>
		/// True when the dance clock is within gap of the action's time, before or after it.
		/// </summary>
		public static bool CheckGap(float currentTime, float gap, DanceAction danceAction)
		{
			return Mathf.Abs(currentTime - danceAction.Timeline) <= gap;
		}
	}
}
