/*
 * Shared string keys for game-mode names, input context ids, entity group names, an animator
 * parameter name and stored sound preferences, plus a trigger stay period in seconds.
 */
namespace com.lordazo.DRAROLOR.CES {
	public class Constants {
		public const string GAMEMODE_MAINMENU = "MenuGameMode";
		public const string GAMEMODE_SESSION = "SessionGameMode";
		
		////////////////////////////
		/// Input contexts
		////////////////////////////	
		public const string INPUT_CONTEXT_SESSION = "session";
		public const string INPUT_CONTEXT_MENU = "menu";
		public const string INPUT_CONTEXT_GENERAL = "general";

		public const float TRIGGER_STAY_PERIOD = 60; //Seconds

		////////////////////////////
		/// Entities
		////////////////////////////
		public const string ENTITY_PROJECTILE = "projectile";
		/// <summary>
		/// Singular and plural entity names are distinct strings, for example "effect" and
		/// "effects", so lookups must use the exact form.
		/// </summary>
		public const string ENTITY_HELPERS = "helpers";
		public const string ENTITY_CAMERAS = "cameras";
		public const string ENTITY_EFFECT = "effect";
		public const string ENTITY_PROJECTILES = "projectiles";
		public const string ENTITY_EFFECTS = "effects";
		public const string ENTITY_CAMERA = "camera";
		public const string ENTITY_ANIMATION_OBJECTS = "animationObjects";
		public const string ENTITY_ACTIONS = "actions";

		////////////////////////////
		/// Mecanims keys
		////////////////////////////
		public const string MECANIM_ABILITY_TIMER = "AbilityTimer";

		////////////////////////////
		/// Settings keys
		////////////////////////////
		public const string MUSIC_VOLUME_PREF = "musicVolume";
		/// <summary>
		/// These four preference keys have the same values as the matching audio keys in
		/// SettingsConstants, so both sets refer to the same stored entries.
		/// </summary>
		public const string MUSIC_ENABLED_PREF = "musicEnabled";
		public const string SOUND_VOLUME_PREF = "soundVolume";
		public const string SOUND_ENABLED_PREF = "soundEnabled";
	}
}
