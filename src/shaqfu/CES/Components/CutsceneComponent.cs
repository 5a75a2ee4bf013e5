using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// A cutscene: the action entities still to run (ActionsQueue, by name), the one running
	/// (CurrentActionIndex, -1: none), IsDirty to start the next, and whether the last action
	/// forced the HUD on.
	/// </summary>
	public struct CutsceneComponent : IDefaultValueComponent
	{
		public Queue<string> ActionsQueue { get; set; }
		public int CurrentActionIndex { get; set; }
		public bool IsDirty { get; set; }
		public bool LastForceShowHud { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			if (ActionsQueue == null) ActionsQueue = new Queue<string>();
			CurrentActionIndex = -1;
		}
	}
}
