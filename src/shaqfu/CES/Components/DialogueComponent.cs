using com.lordazo.shaqfu.Model;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// The voice-over dialogue playing: its lines (Dialogue), the next line (SpeechIndex), a delay
	/// before the next line (Timer) and a request to stop the current line (StopCurrent).
	/// </summary>
	public struct DialogueComponent
	{
		public DialogueData Dialogue { get; set; }
		public int SpeechIndex { get; set; }
		public float Timer { get; set; }
		public bool StopCurrent { get; set; }

		/// <summary>
		/// Plays dialogue from its first line; null ends the dialogue.
		/// </summary>
		public void StartDialogue(DialogueData dialogue)
		{
			Dialogue = dialogue;
			SpeechIndex = 0;
		}
	}
}
