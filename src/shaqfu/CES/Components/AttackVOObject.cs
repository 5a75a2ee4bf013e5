using System.Collections.Generic;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Voice-over lines of an attack: each is played once, in order, when the attack starts or
	/// hits, Delay seconds later.
	/// </summary>
	public struct AttackVOObject
	{
		public Queue<string> DialogueNamesAtStart;
		public Queue<string> DialogueNamesAtHit;
		public float Delay;

		public bool ExistsAtStart()
		{
			return DialogueNamesAtStart != null && DialogueNamesAtStart.Count > 0;
		}

		public bool ExistsAtHit()
		{
			return DialogueNamesAtHit != null && DialogueNamesAtHit.Count > 0;
		}
	}
}
