using System;

namespace com.lordazo.DRAROLOR.Utils.Actions.Flow
{
	/// <summary>
	/// Names the child action of a flow that has just started or finished.
	/// </summary>
	public class FlowEventArgs : EventArgs
	{
		public FlowEventArgs(IAction action)
		{
			Action = action;
		}

		public IAction Action { get; private set; }
	}
}
