/*
 * Holds a version key, a bit length of 10, and names for debug and release.
 */
namespace com.lordazo.DRAROLOR.Core {
	public class GeneralConstants {
		public const string VERSION = "version";
		public const int BITS_LENGTH = 10;
		
		public GeneralConstants() {
		}

		public static string DEBUG = "debug";
		public static string RELEASE = "release";
	}
}
