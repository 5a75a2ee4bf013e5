/*
 * Component with no data. Its ApplyDefault and Reset hooks have empty bodies.
 */
using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components
{
	public struct PlayerSwitchComponent : DRAROLOR.CES.Components.IDefaultValueComponent, IResetableComponent
	{
		public void ApplyDefault(int entityIndex = -1)
		{
		}

		public void Reset()
		{
		}
	}
}
