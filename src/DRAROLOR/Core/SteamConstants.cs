/*
 * Holds the Steam app id used for preorders as an unsigned 64-bit constant.
 */
namespace com.lordazo.DRAROLOR.Core {
	public class SteamConstants {
		public const ulong PREORDER_STEAM_APPID = 0;
	}
}
