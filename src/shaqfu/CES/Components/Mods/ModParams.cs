/*
 * Defines the string keys under which mod parameters are named, plus a ModResist record. The keys
 * are const, so the compiler copies each literal into the code that uses it; a changed value only
 * reaches callers once they are rebuilt.
 */
using System.Xml.Serialization;

using UnityEngine;

using JsonFx.Json;

using com.lordazo.DRAROLOR.Utils;
using com.lordazo.shaqfu.CES.Components.Mods;

namespace com.lordazo.shaqfu.CES.Components.Mods
{
	/// <summary>
	/// Resist entry holding a name, a chance value and a mecanim trigger name.
	/// </summary>
	public struct ModResist
	{
		public string Name;
		public float Chance;
		public string MecanimTrigger;
	}

	public static class ModParams
	{	
		/// <summary>
		/// Keys for damage, energy and mana values, including whether mana uses a global pool.
		/// </summary>
		public const string PARAM_DAMAGE				= "damage";
		public const string PARAM_ENERGY				= "energy";
		public const string PARAM_SET_MANA				= "setMana";
		public const string PARAM_ADD_MANA				= "addMana";
		public const string PARAM_IS_GLOBAL_MANA_POOL	= "isGlobalManaPool";

		/// <summary>
		/// Key for a cooldown group and keys for its min and max bounds.
		/// </summary>
		public const string PARAM_COOLDOWN_GROUP		= "cooldownGroup";
		public const string PARAM_COOLDOWN_MIN			= "cooldownMin";
		public const string PARAM_COOLDOWN_MAX			= "cooldownMax";

		// Mod parameters
		public const string PARAM_VALUE					= "value";
		/// <summary>
		/// Keys for the mod's identity and timing; they match IMod's ModType, Name and Time.
		/// </summary>
		public const string PARAM_MOD_TYPE				= "modType";
		public const string PARAM_NAME					= "name";
		public const string PARAM_TIME					= "time";

		/// <summary>
		/// Animator keys for bool, int, start trigger and end trigger; the float key is further
		/// down.
		/// </summary>
		public const string PARAM_MECANIM_BOOL			= "mecanimBool";
		public const string PARAM_MECANIM_INT			= "mecanimInt";
		public const string PARAM_MECANIM_START_TRIGGER	= "mecanimStartTrigger";
		public const string PARAM_MECANIM_END_TRIGGER	= "mecanimEndTrigger";

		/// <summary>
		/// The same four key kinds, for the camera.
		/// </summary>
		public const string PARAM_CAMERA_BOOL			= "cameraBool";
		public const string PARAM_CAMERA_INT			= "cameraInt";
		public const string PARAM_CAMERA_START_TRIGGER	= "cameraStartTrigger";
		public const string PARAM_CAMERA_END_TRIGGER	= "cameraEndTrigger";

		/// <summary>
		/// HUD trigger and bool keys, with no int variant.
		/// </summary>
		public const string PARAM_HUD_START_TRIGGER		= "hudStartTrigger";
		public const string PARAM_HUD_END_TRIGGER		= "hudEndTrigger";
		public const string PARAM_HUD_BOOL				= "hudBool";

		public const string PARAM_SOUND_TRIGGERS		= "soundTriggers";

		/// <summary>
		/// Keys that name other mods to remove or to retime.
		/// </summary>
		public const string PARAM_REMOVE_MODS			= "removeMods";
		public const string PARAM_SET_TIME_MODS			= "setTimeMods";

		public const string PARAM_MECANIM_FLOAT			= "mecanimFloat";

		/// <summary>
		/// Keys for mod dependencies, and for the types a mod removes or blocks.
		/// </summary>
		public const string PARAM_DEPEND_MODS			= "dependMods";
		public const string PARAM_REMOVE_TYPES			= "removeTypes";
		public const string PARAM_BLOCKING_TYPES		= "blockingTypes";

		public const string PARAM_CHANCE				= "chance";
		public const string PARAM_FLOAT_VALUE			= "floatValue";
		public const string PARAM_ATTACK 				= "attack";
		public const string PARAM_ALERT 				= "alert";
		public const string PARAM_ROTATE_TARGET 		= "rotateTarget";
		public const string PARAM_ACCEPT_ROTATION 		= "acceptRotation";
		public const string PARAM_SELF_ROTATION 		= "selfRotation";
		public const string PARAM_IS_INTERACTIVE 		= "isInteractive";
		public const string PARAM_IS_CONTINUOUS 		= "isContinuous";
		public const string PARAM_IS_UNIQUE 			= "isUnique";
		public const string PARAM_BLOCK_ALL 			= "blockAll";
		public const string PARAM_TARGET_NAMES			= "targetNames";

		/// <summary>
		/// Delay keys; they match IMod's settable StartTimer and StartAfter members.
		/// </summary>
		public const string PARAM_START_TIMER			= "startTimer";
		public const string PARAM_START_AFTER			= "startAfter";

		public const string PARAM_ENEMIES_IN_CAMERA		= "enemiesInCamera";
		/// <summary>
		/// Keys matching IMod's AddResists and ChangeCheckResists maps.
		/// </summary>
		public const string PARAM_ADD_RESISTS			= "addResists";
		public const string PARAM_CHANGE_CHECK_RESISTS	= "changeCheckResists";

		public const string PARAM_UPDATE_SOUND 			= "updateSound";
		public const string PARAM_CAMERA_AUTOFOCUS		= "cameraAutoFocus";

		public const string PARAM_LOOKUP_NAME			= "lookupName";
		/// <summary>
		/// Unlike the other keys, SOUND_GROP_NAME has no PARAM_ prefix; its text is sounds.
		/// </summary>
		public const string SOUND_GROP_NAME				= "sounds";

		public const string PARAM_SPAWN_EVENT			= "spawnEvent";

		public const string PARAM_REMOVE_AFTER			= "removeAfter";

		/// <summary>
		/// Flag keys for preventing loot generation and the death event, and a key for the stats
		/// API.
		/// </summary>
		public const string PARAM_PREVENT_LOOT_GENERATION = "preventLootGeneration";
		public const string PARAM_PREVENT_DEATH_EVENT = "preventDeathEvent";
		public const string PARAM_STATS_API = "statsAPI";
	}
}
