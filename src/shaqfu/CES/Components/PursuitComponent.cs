/*
 * Pursuit settings. ApplyDefault copies the configured startTimer into StartTimer and leaves
 * startTimer itself unchanged.
 */
using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components
{
	public struct PursuitComponent : IDefaultValueComponent
	{
		public string lookupName;
		public float speed;
		public float epsilon;
		public float startTimer;
		public bool isGround;
		public float dy;

		public float StartTimer;

		public void ApplyDefault(int entityIndex)
		{
			this.StartTimer = startTimer;
		}
	}
}
