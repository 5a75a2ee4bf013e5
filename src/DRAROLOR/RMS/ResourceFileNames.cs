/*
 * String constants that name resource files. The class holds no state and no behaviour.
 */
namespace com.lordazo.DRAROLOR.RMS
{
	public class ResourceFileNames
	{
		public const string Default = "default";
		public const string General = "general";
		public const string Settings = "settings";
		public const string Animations = "animations";
		public const string Music = "music";
	}
}
