namespace com.lordazo.shaqfu.Model
{
	/// <summary>
	/// One line of a dialogue: speaker name and text (localization templates), the speaker's
	/// picture under GUI/Textures/Dialogues, the side ("left" first when shown on the left), the
	/// voice-over sound and the text width (negative for the configured default).
	/// </summary>
	public class DialogueItem
	{
		public string Name;
		public string Text;
		public string Side;
		public string Picture;
		public string VoiceOver;
		public float Width = -1f;
	}
}
