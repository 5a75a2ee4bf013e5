/*
 * Carries the previous and current state for StateChanging and StateChanged; the previous state
 * can be null.
 */
using System;

namespace com.lordazo.DRAROLOR.Utils.States
{
	public class StateEventArgs : EventArgs
	{
		public StateEventArgs() {
		}

		public StateEventArgs(IState prevState, IState currState) {
			PrevState = prevState;
			CurrentState = currState;
		}

		public IState PrevState {
			get;
			set;
		}

		public IState CurrentState {
			get;
			set;
		}
	}
}
