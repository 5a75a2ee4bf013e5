using System.Collections.Generic;

namespace com.lordazo.shaqfu.Model
{
	/// <summary>
	/// A dialogue of dialogues.paramobj: its lines, whether the game keeps running while it shows,
	/// and the alert shown when it closes.
	/// </summary>
	public class DialogueData
	{
		public bool notPauseGame;
		public string alert;
		public List<DialogueItem> items = new List<DialogueItem>();
	}
}
