namespace com.lordazo.shaqfu.Model
{
	/// <summary>
	/// One subtitle line: the movie time in seconds it appears at and its text template.
	/// </summary>
	public class SubtitleItem
	{
		public float Time;
		public string Text;
	}
}
