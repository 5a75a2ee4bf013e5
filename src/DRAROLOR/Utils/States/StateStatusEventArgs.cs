/*
 * Carries a state's old and new status for StatusChangedEvent.
 */
using System;

namespace com.lordazo.DRAROLOR.Utils.States
{
	public class StateStatusEventArgs : EventArgs
	{
		public StateStatusEventArgs(){}
		public StateStatusEnum PrevStatus {
			get;
			set;
		}

		public StateStatusEnum CurrentStatus {
			get;
			set;
		}
	}
}
