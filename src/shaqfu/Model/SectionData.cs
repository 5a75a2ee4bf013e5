namespace com.lordazo.shaqfu.Model
{
	/// <summary>
	/// One credits section: a title template, whether it is set in bold, and its member lines.
	/// </summary>
	public class SectionData
	{
		public string Title;
		public bool Bold;
		public string[] Members;
	}
}
