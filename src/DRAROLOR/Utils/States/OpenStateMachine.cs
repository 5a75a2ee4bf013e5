/*
 * Gives outside code the machine's own state dictionary, not a copy, so changes made through it
 * skip AddState's checks.
 */
using System.Collections.Generic;

namespace com.lordazo.DRAROLOR.Utils.States
{
	public class OpenStateMachine : StateMachine
	{
	 	public OpenStateMachine () {}

		public Dictionary<string, IState> States
		{
			get {
				return this.states;
			}
		}
	}
}
