namespace com.lordazo.shaqfu.Model
{
	/// <summary>
	/// One entry of a gallery row: names and pictures under GUI/Textures, and the character whose
	/// unlock opens it. For movies Description holds the movie name.
	/// </summary>
	public class BestiarySection
	{
		public string Name;
		public string Description;
		public string Icon;
		public string Picture;
		public string UnlockName;
	}
}
