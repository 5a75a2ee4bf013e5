using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Lets an attack hit the same targets again every time seconds.
	/// </summary>
	public struct AttackTimeComponent : IDefaultValueComponent
	{
		public float time;

		public float TimeCounter { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			TimeCounter = 0f;
		}
	}
}
