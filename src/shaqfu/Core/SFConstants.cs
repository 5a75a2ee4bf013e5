/*
 * Holds the names and numbers shared across the game: camera names, tags, physics layers, input
 * names, modifier and event names, AI order names, settings keys and audio-mixer names. Most
 * members are const, and the compiler copies a const's value into each compiled use, so a changed
 * value reaches only code that is rebuilt. Layer numbers are static readonly ints, resolved once
 * from the layer-name constants by LayerMask.NameToLayer when the class is first initialized.
 * MenuGameMode takes MAIN_MENU_CAMERA for its camera manager and AUDIO_MIXER_SNAPSHOT_MENU on
 * activation.
 */
namespace com.lordazo.shaqfu.Core {
    using UnityEngine;
    using com.lordazo.DRAROLOR.CES;
    using com.lordazo.DRAROLOR.RMS;
    using com.lordazo.shaqfu.Managers;
    using com.lordazo.DRAROLOR.Core;

    public class SFConstants : Constants {
        /// <summary>
        /// Both camera constants hold the same string, so code comparing by value cannot tell which
        /// one was used. MenuGameMode passes MAIN_MENU_CAMERA to MenuCameraManager.
        /// </summary>
        public const string MAIN_MENU_CAMERA = "Main Camera";
        public const string SESSION_PLAYER_CAMERA = "Main Camera";
        /// <summary>
        /// Tag strings compare case-sensitively under ordinary string equality; TAG_ENEMY further
        /// down is lowercase, while this one is PascalCase.
        /// </summary>
        public const string TAG_GUI_SYSTEM = "GUISystem";

        /// <summary>
        /// Each value comes from NameToLayer on the matching LAYER_NAME_ constant below.
        /// Referencing those later-declared constants works because consts are compile-time values,
        /// not initialized in declaration order. A name missing from the project's layer list
        /// yields -1.
        /// </summary>
        public static readonly int LAYER_ENEMIES = LayerMask.NameToLayer(LAYER_NAME_ENEMIES);
        public static readonly int LAYER_ENEMIES_INACTIVE = LayerMask.NameToLayer(LAYER_NAME_ENEMIES_INACTIVE);
        public static readonly int LAYER_DEFAULT = LayerMask.NameToLayer(LAYER_NAME_DEFAULT);
        public static readonly int LAYER_GROUND = LayerMask.NameToLayer(LAYER_NAME_GROUND);
        public static readonly int LAYER_PLAYER = LayerMask.NameToLayer(LAYER_NAME_PLAYER);
        public static readonly int LAYER_PLAYER_INACTIVE = LayerMask.NameToLayer(LAYER_NAME_PLAYER_INACTIVE);
        public static readonly int LAYER_LOOT = LayerMask.NameToLayer(LAYER_NAME_LOOT);
        public static readonly int LAYER_ATTACK = LayerMask.NameToLayer(LAYER_NAME_ATTACK);
        public static readonly int LAYER_ATTACK_PLAYER = LayerMask.NameToLayer(LAYER_NAME_ATTACK_PLAYER);
        public static readonly int LAYER_ATTACK_ENEMY = LayerMask.NameToLayer(LAYER_NAME_ATTACK_ENEMY);
        public static readonly int LAYER_PLAYER_HITBOX = LayerMask.NameToLayer(LAYER_NAME_PLAYER_HITBOX);
        public static readonly int LAYER_ENEMY_HITBOX = LayerMask.NameToLayer(LAYER_NAME_ENEMY_HITBOX);

        /// <summary>
        /// These strings must match the project's layer names exactly, including case. Renaming a
        /// layer in the editor without changing the string here turns the matching LAYER_ value
        /// into -1.
        /// </summary>
        public const string LAYER_NAME_ENEMIES = "Enemies";
        public const string LAYER_NAME_ENEMIES_INACTIVE = "EnemiesInactive";
        public const string LAYER_NAME_DEFAULT = "Default";
        public const string LAYER_NAME_GROUND = "Ground";
        public const string LAYER_NAME_PLAYER = "Player";
        public const string LAYER_NAME_PLAYER_INACTIVE = "PlayerInactive";
        public const string LAYER_NAME_LOOT = "Loot";
        public const string LAYER_NAME_ATTACK = "AttackLayer";
        public const string LAYER_NAME_ATTACK_PLAYER = "AttackPlayerLayer";
        public const string LAYER_NAME_ATTACK_ENEMY = "AttackEnemyLayer";
        public const string LAYER_NAME_PLAYER_HITBOX = "PlayerHitBox";
        public const string LAYER_NAME_ENEMY_HITBOX = "EnemyHitBox";

        /// <summary>
        /// Avatar indices are floats. The values 0, 1 and 2 are exact in float, so equality checks
        /// against values set from these constants hold.
        /// </summary>
        public const float AVATAR_INDEX_SHAQ = 0f;
        public const float AVATAR_INDEX_SHAQTUS = 1f;
        public const float AVATAR_INDEX_DIESEL = 2f;

        /// <summary>
        /// Actor type names use different casing, one camelCase and one capitalized, so each must
        /// be written exactly as here.
        /// </summary>
        public const string ACTOR_TYPE_HALF_IMMORTAL = "halfImmortal";
        public const string ACTOR_TYPE_SHAQ = "Shaq";

        /// <summary>
        /// The stored stat names differ from the constant names; for example,
        /// STAT_TOTAL_DESTROYABLE is "DESTRUCTIBLE_COUNT". Searching for the text requires the
        /// value.
        /// </summary>
        public const string STAT_TOTAL_DESTROYABLE = "DESTRUCTIBLE_COUNT";
        public const string STAT_TOTAL_ACTORS = "ACTORS_KILLED_COUNT";
        public const string STAT_TOTAL_DIESEL_KILLS = "DIESEL_KILL_COUNT";

        /// <summary>
        /// The key "weaponDamageCoeff" shares no words with the constant name, so search by the
        /// value.
        /// </summary>
        public const string CONFIG_BAKERS_WEAPON_DAMAGE = "weaponDamageCoeff";

        /// <summary>
        /// As an int const, this can appear where C# needs a constant expression, such as a switch
        /// case.
        /// </summary>
        public const int MASTER_TEXTURE_LIMIT = 3;
        public const string CUTSCENE_PROCESSOR_INDEX = "cutsceneIndex";
        public const string MUSIC_PROCESSOR_INDEX = "musicIndex";
        public const string DIALOGUE_PROCESSOR_INDEX = "dialogueIndex";
        public const string GLOBAL_ENERGY_INDEX = "globalEnergyIndex";
        public const string EXCLAMATION_PROCESSOR_INDEX = "exclamationIndex";
        /// <summary>
        /// Entity group names are lowercase, and camelCase when made of two words
        /// ("finisherZones"). Each is matched as a whole string.
        /// </summary>
        public const string ENTITY_ACTORS = "actors";
        public const string ENTITY_ZONES = "zones";
        public const string ENTITY_FINISHER_ZONES = "finisherZones";
        public const string ENTITY_INTERACTIVE = "interactive";
        public const string ENTITY_WAVES = "waves";
        public const string ENTITY_ATTACKS = "attacks";
        public const string ENTITY_HITBOXES = "hitboxes";
        public const string ENTITY_LOOT = "loot";
        public const string ENTITY_TELEPORTS = "teleports";
        public const string ENTITY_CHECKPOINTS = "checkpoints";
        public const string ENTITY_LIGHTING = "lighting";
        public const string ENTITY_ACTIONS = "actions";

        /// <summary>
        /// Lowercase "enemy" differs from the "Enemies" layer name. Tags and layers are separate
        /// Unity settings, so the two strings are not interchangeable.
        /// </summary>
        public const string TAG_ENEMY = "enemy";
        /// <summary>
        /// "altPowerAttacksRange" does not contain "powerAttacksRange" in a case-sensitive match,
        /// so the two keys never overlap.
        /// </summary>
        public const string POWER_ATTACKS_RANGE = "powerAttacksRange";
        public const string ALT_POWER_ATTACKS_RANGE = "altPowerAttacksRange";
        /// <summary>
        /// The constant names are upper-case, but the values are camelCase and most end in "Mods".
        /// The only exceptions are resist, avoidPowerAttack, avoidStunLock and debugTaunts.
        /// </summary>
        public const string PARAM_GROUP_TARGET_MODS = "targetMods";
        public const string PARAM_GROUP_BACKSTAB_TARGET_MODS = "backstabTargetMods";
        public const string PARAM_GROUP_DANCE_MODS = "danceMods";
        public const string PARAM_GROUP_SELF_MODS = "selfMods";
        public const string PARAM_GROUP_PLAYER_MODS = "playerMods";
        public const string PARAM_GROUP_ACTIVATE_MODS = "activateMods";
        public const string PARAM_GROUP_AFTER_SELF_MODS = "afterSelfMods";
        public const string PARAM_GROUP_FINISHER_MODS = "finisherMods";
        public const string PARAM_GROUP_COLLISION_MODS = "collisionMods";
        public const string PARAM_GROUP_ZONE_FINISHER_MODS = "zoneFinisherMods";
        public const string PARAM_GROUP_RESIST = "resist";
        public const string PARAM_GROUP_AVOID_POWER_ATTACK = "avoidPowerAttack";
        public const string PARAM_GROUP_AVOID_STUN_LOCK = "avoidStunLock";
        public const string PARAM_GROUP_DEBUG_TAUNTS = "debugTaunts";
        public const string PARAM_GROUP_RESPAWN_MODS = "respawnMods";
        public const string PARAM_GROUP_CANCEL_MODS = "cancelMods";
        public const string PARAM_GROUP_TARGET_CANCEL_MODS = "targetCancelMods";
        public const string PARAM_GROUP_RELEASE_TARGET_MODS = "releaseTargetMods";
        public const string PARAM_GROUP_RELEASE_SELF_MODS = "releaseSelfMods";
        public const string PARAM_GROUP_START_MODS = "startMods";
        public const string PARAM_GROUP_BLOCK_ATTACK_MODS = "blockAttackMods";
        public const string PARAM_GROUP_EXPECTED_INPUT_MODS = "expectedInputMods";
        public const string PARAM_GROUP_DEATH_MODS = "deathMods";
        public const string PARAM_GROUP_AFTER_HOLD_MODS = "afterHoldMods";
        public const string PARAM_GROUP_AUTO_DEATH_MODS = "autoDeathMods";

        /// <summary>
        /// "spawn" and "death" equal EVENT_SPAWN and EVENT_ACTOR_DEATH below, so a value alone
        /// cannot show which constant produced it.
        /// </summary>
        public const string PG_RESOURCEGENERATION_SPAWN = "spawn";
        public const string PG_RESOURCEGENERATION_DEATH = "death";
        public const string PG_RESOURCEGENERATION_ATTACK = "attack";
        public const string PG_RESOURCEGENERATION_ONHIT = "onHit";

        /// <summary>
        /// The suffixes are joined to the axis names below at compile time; for example,
        /// INPUT_HORIZONTAL_POSITIVE is "HorizontalPositive".
        /// </summary>
        public const string INPUT_SUFFIX_POSITIVE = "Positive";
        public const string INPUT_SUFFIX_NEGATIVE = "Negative";

        public const string INPUT_HORIZONTAL = "Horizontal";
        public const string INPUT_HORIZONTAL_POSITIVE = INPUT_HORIZONTAL + INPUT_SUFFIX_POSITIVE;
        public const string INPUT_HORIZONTAL_NEGATIVE = INPUT_HORIZONTAL + INPUT_SUFFIX_NEGATIVE;
        public const string INPUT_VERTICAL = "Vertical";
        public const string INPUT_VERTICAL_POSITIVE = INPUT_VERTICAL + INPUT_SUFFIX_POSITIVE;
        public const string INPUT_VERTICAL_NEGATIVE = INPUT_VERTICAL + INPUT_SUFFIX_NEGATIVE;
        /// <summary>
        /// INPUT_ATTACK has the same value as MOD_ATTACK, so a lookup shared by both groups would
        /// treat them as one key.
        /// </summary>
        public const string INPUT_ATTACK = "Attack";
        public const string INPUT_CONTEXT_ATTACK = "ContextAttack";
        public const string INPUT_SUPER_ATTACK = "SuperAttack";
        public const string INPUT_POWER_ATTACK = "PowerAttack";
        public const string INPUT_DASH = "Dash";
        public const string INPUT_JUMP = "Jump";
        /// <summary>
        /// The cheat names are not part of the INPUT_ACTIONS list below.
        /// </summary>
        public const string INPUT_CHEAT1 = "Cheat1";
        public const string INPUT_CHEAT2 = "Cheat2";
        public const string INPUT_CHEAT_ENERGY = "CheatEnergy";
        public const string INPUT_CHEAT_KILL_ALL = "CheatKillAll";
        public const string INPUT_CHEAT_KILL_PLAYER = "CheatKillPlayer";
        public const string INPUT_CHEAT_DAMAGE = "CheatDamage";
        /// <summary>
        /// INPUT_SUBMIT and the gamepad names are not in INPUT_ACTIONS either. The gamepad names
        /// contain spaces, which must be kept when matching.
        /// </summary>
        public const string INPUT_SUBMIT = "Submit";
        public const string INPUT_GAMEPAD_A = "A Button";
        public const string INPUT_GAMEPAD_B = "B Button";
        public const string INPUT_GAMEPAD_X = "X Button";
        public const string INPUT_GAMEPAD_Y = "Y Button";
        public const string INPUT_GAMEPAD_LB = "LB Button";
        public const string INPUT_GAMEPAD_RB = "RB Button";
        public const string INPUT_GAMEPAD_BACK = "Back Button";
        public const string INPUT_GAMEPAD_START = "Start Button";
        public const string INPUT_GAMEPAD_LS = "Left Stick Button";
        public const string INPUT_GAMEPAD_RS = "Right Stick Button";
        /// <summary>
        /// Stick and D-pad axes give horizontal and vertical as separate strings.
        /// INPUT_GAMEPAD_TRIGGERS is one name, alongside separate left and right trigger names.
        /// </summary>
        public const string INPUT_GAMEPAD_LS_HORIZONTAL = "Left Stick Horizontal";
        public const string INPUT_GAMEPAD_LS_VERTICAL = "Left Stick Vertical";
        public const string INPUT_GAMEPAD_RS_HORIZONTAL = "Right Stick Horizontal";
        public const string INPUT_GAMEPAD_RS_VERTICAL = "Right Stick Vertical";
        public const string INPUT_GAMEPAD_DP_HORIZONTAL = "D-Pad Horizontal";
        public const string INPUT_GAMEPAD_DP_VERTICAL = "D-Pad Vertical";
        public const string INPUT_GAMEPAD_TRIGGERS = "Triggers";
        public const string INPUT_GAMEPAD_LT = "Left Trigger";
        public const string INPUT_GAMEPAD_RT = "Right Trigger";

        /// <summary>
        /// Ten entries in a fixed order that differs from declaration order: the four direction
        /// names come first, and ContextAttack is last at index 9. readonly fixes only the array
        /// reference, so assigning an element changes it for every reader.
        /// </summary>
        public static readonly string[] INPUT_ACTIONS = new string[] { INPUT_HORIZONTAL_POSITIVE, INPUT_HORIZONTAL_NEGATIVE,
                                                                       INPUT_VERTICAL_POSITIVE, INPUT_VERTICAL_NEGATIVE,
                                                                       INPUT_ATTACK, INPUT_SUPER_ATTACK, INPUT_POWER_ATTACK, INPUT_DASH, INPUT_JUMP,
                                                                       INPUT_CONTEXT_ATTACK };

        /// <summary>
        /// Several modifier names share a value with a MOD_TYPE_ constant ("Finisher",
        /// "AutoContext", "Voice", "SpecialMove"), and MOD_ARMED equals MECANIM_ARMED. Equal
        /// strings alone therefore don't say which group they came from.
        /// </summary>
        public const string MOD_KNOCKDOWN = "Knockdown";
        /// <summary>
        /// "Knockdown2" is a separate name; an exact comparison with "Knockdown" does not match it.
        /// </summary>
        public const string MOD_KNOCKDOWN2 = "Knockdown2";
        public const string MOD_STUN = "Stun";
        public const string MOD_ATTACK = "Attack";
        public const string MOD_ATTACK_BACK = "AttackBack";
        public const string MOD_ATTACK_TELEPORT = "AttackTeleport";
        public const string MOD_IGNORE_DAMAGE = "IgnoreDamage";
        public const string MOD_IGNORE_SHAKE = "IgnoreShake";
        public const string MOD_BLOCK_MOVE = "BlockMove";
        /// <summary>
        /// The global variants are distinct strings: "GlobalBlockMove" versus "BlockMove", and
        /// "GlobalTurnOffAI" versus MOD_TURN_OFF_AI's "TurnOffAI".
        /// </summary>
        public const string MOD_GLOBAL_BLOCK_MOVE = "GlobalBlockMove";
        public const string MOD_GLOBAL_TURNOFF_AI = "GlobalTurnOffAI";
        public const string MOD_BLOCK_ATTACK = "BlockAttack";
        public const string MOD_SHAKE = "Shake";
        public const string MOD_DAMAGE_MUL = "DamageMul";
        public const string MOD_DAMAGE_MUL_OWN = "DamageMulOwn";
        public const string MOD_FINISHER = "Finisher";
        /// <summary>
        /// "FinisherCamera" and "FinisherOfCamera" differ only by "Of", so use the constant rather
        /// than typing either string.
        /// </summary>
        public const string MOD_FINISHER_CAMERA = "FinisherCamera";
        public const string MOD_FINISHER_UPSTAIR = "FinisherUpstair";
        public const string MOD_FINISHER_MORTAR = "FinisherMortar";
        public const string MOD_FINISHER_OF_CAMERA = "FinisherOfCamera";
        public const string MOD_DEATH = "Death";
        public const string MOD_VOICE = "Voice";
        public const string MOD_MOVE_TO = "MoveTo";
        public const string MOD_NO_SPEC_ATTACK = "NoSpecAttack";
        public const string MOD_SCALER = "Scaler";
        public const string MOD_CHANGE_FLOAT_ANIM = "ChangeFloatAnim";
        public const string MOD_SHAQ_DIESEL = "ShaqDiesel";
        public const string MOD_SHAQTUS = "Shaqtus";
        public const string MOD_CHANGE_PLAYER = "ChangePlayer";
        public const string MOD_MOVE_MUL = "MoveMul";
        public const string MOD_KILL = "Kill";
        public const string MOD_DEACTIVATE = "Deactivate";
        public const string MOD_SHOW_GAMEOBJECT = "ShowGameObject";
        public const string MOD_REMOVE_ATTACK = "RemoveAttack";
        public const string MOD_DROP_ARMED = "DropArmed";
        public const string MOD_FATALITY_COUNTDOWN = "FatalityCountdown";
        public const string MOD_FATALITY = "Fatality";
        public const string MOD_ARMED = "Armed";
        public const string MOD_SPECIAL_MOVE = "SpecialMove";
        public const string MOD_BULLET_HELL = "BulletHell";
        public const string MOD_DANCE_CUTSCENE = "DanceCutscene";
        public const string MOD_DANCE_MOVE = "DanceMove";
        public const string MOD_MOVE_TO_PLAYER = "MoveToPlayer";
        public const string MOD_BLOCK_RECEIVE_KICKS = "BlockReceiveKicks";
        public const string MOD_CHANGE_MUSIC = "ChangeMusic";
        public const string MOD_WALK_TO = "WalkTo";
        public const string MOD_GENERATE_LOOT = "GenerateLoot";
        public const string MOD_FLYING = "Flying";
        public const string MOD_FLYING_END = "FlyingEnd";
        public const string MOD_REPLACE_INPUT = "ReplaceInput";
        public const string MOD_AUTO_CONTEXT = "AutoContext";
        public const string MOD_TURN_OFF_AI = "TurnOffAI";
        public const string MOD_NO_CONTEXT = "NoContext";
        public const string MOD_NO_ANIM_CULLING = "NoAnimCulling";

        /// <summary>
        /// MOD_TYPE_BUFF, MOD_TYPE_SOUND, MOD_TYPE_CONTEXT, MOD_TYPE_RANDOM_TAUNT and
        /// MOD_TYPE_RUNNER_SPEED have no MOD_ constant with the same value, unlike the four type
        /// names that do.
        /// </summary>
        public const string MOD_TYPE_BUFF = "Buff";
        public const string MOD_TYPE_SOUND = "Sound";
        public const string MOD_TYPE_FINISHER = "Finisher";
        public const string MOD_TYPE_CONTEXT = "Context";
        public const string MOD_TYPE_AUTO_CONTEXT = "AutoContext";
        public const string MOD_TYPE_VOICE = "Voice";
        public const string MOD_TYPE_RANDOM_TAUNT = "RandomTaunt";
        public const string MOD_TYPE_SPECIAL_MOVE = "SpecialMove";
        public const string MOD_TYPE_RUNNER_SPEED = "RunnerSpeed";

        /// <summary>
        /// Event names are camelCase. EVENT_ATTACK_HIT_ONCE, EVENT_ATTACK_HIT and the numbered
        /// EVENT_ATTACK_HITS entries are all different strings.
        /// </summary>
        public const string EVENT_ATTACK_START = "attackStart";
        public const string EVENT_ATTACK_ACTIVATED = "attackActivated";
        public const string EVENT_ATTACK_HIT_ONCE = "attackHitOnce";
        public const string EVENT_ATTACK_HIT = "attackHit";
        public const string EVENT_ACTOR_DEATH = "death";
        public const string EVENT_SPAWN = "spawn";
        public const string EVENT_DEACTIVATED = "deactivated";
        public const string EVENT_ACTIVATED = "activated";
        public const string EVENT_SPAWN_RUNNER = "spawnRunner";
        public const string EVENT_DAMAGE = "damage";
        public const string EVENT_PICKUP = "pickup";

        /// <summary>
        /// Element i is "attackHit" followed by i, for i from 0 to 9. Index 10 or above throws
        /// IndexOutOfRangeException, and, as with INPUT_ACTIONS, the elements stay assignable.
        /// </summary>
        public static readonly string[] EVENT_ATTACK_HITS = new string[] { "attackHit0", "attackHit1", "attackHit2",
                                                                            "attackHit3", "attackHit4", "attackHit5",
                                                                            "attackHit6", "attackHit7", "attackHit8",
                                                                            "attackHit9" };

        /// <summary>
        /// "attackSpec" and "actionSpawn" use different word orders, so neither value can be built
        /// from the other's pattern.
        /// </summary>
        public const string AI_ACTION_SPEC = "attackSpec";
        public const string AI_ACTION_SPAWN = "actionSpawn";

        /// <summary>
        /// The constant names say GROUP, but every value ends in "Order".
        /// AI_ACTION_GROUP_CHECK_SPECIAL is "checkOrder", without "special".
        /// </summary>
        public const string AI_ACTION_GROUP_ATTACK = "attackOrder";
        public const string AI_ACTION_GROUP_SPAWN = "spawnOrder";
        public const string AI_ACTION_GROUP_SPECIAL = "specialOrder";
        public const string AI_ACTION_GROUP_CHECK_SPECIAL = "checkOrder";
        public const string AI_ACTION_GROUP_HEALTH = "healthOrder";

        /// <summary>
        /// Settings keys: if a value here changes, anything already keyed by the old string stops
        /// matching.
        /// </summary>
        public const string SETTINGS_MUSIC_VOLUME = "musicVolume";
        public const string SETTINGS_SOUND_VOLUME = "soundVolume";
        public const string SETTINGS_AMBIENT_VOLUME = "ambientVolume";
        public const string SETTINGS_VOICE_VOLUME = "voiceVolume";
        public const string SETTINGS_VIBRATION = "vibration";
        public const string SETTINGS_SUBTITLES = "subtitles";
        public const string SETTINGS_VSYNC = "vsync";
        /// <summary>
        /// Three keys carry a "Correct" suffix that the constant names lack. SETTINGS_RATE_US and
        /// SETTINGS_UNLOCK are PascalCase, while the other keys are camelCase.
        /// </summary>
        public const string SETTINGS_PRESET = "qualityPresetCorrect";
        public const string SETTINGS_TEXTURE_PRESET = "textureLimitCorrect";
        public const string SETTINGS_WAS_AUTODETECT = "wasAutoDetectCorrect";
        public const string SETTINGS_RATE_US = "RateUs";
        public const string SETTINGS_UNLOCK = "Unlock";

        /// <summary>
        /// The mixer parameter names don't mirror the constants; for example,
        /// AUDIO_MIXER_PARAM_SOUND is "VolumeEffects".
        /// </summary>
        public const string AUDIO_MIXER_PARAM_MUSIC = "VolumeMusic";
        public const string AUDIO_MIXER_PARAM_SOUND = "VolumeEffects";
        public const string AUDIO_MIXER_PARAM_AMBIENT = "VolumeAmbient";
        public const string AUDIO_MIXER_PARAM_VOICE = "VolumeVoice";
        /// <summary>
        /// MenuGameMode.Activate transitions to AUDIO_MIXER_SNAPSHOT_MENU, passing 0 as the second
        /// argument.
        /// </summary>
        public const string AUDIO_MIXER_SNAPSHOT_MENU = "Menu";
        public const string AUDIO_MIXER_SNAPSHOT_GAME = "Game";
        public const string AUDIO_MIXER_SNAPSHOT_DIALOGUE = "Dialogue";
        public const string AUDIO_MIXER_SNAPSHOT_CUTSCENE = "Cutscene";
        public const string AUDIO_MIXER_SNAPSHOT_MOVIE = "Movie";
        public const string AUDIO_MIXER_SNAPSHOT_PAUSE = "Pause";

        public const string STRING_BASE_ACTOR = "BaseActor";
        public const string MECANIM_ARMED = "Armed";

        /// <summary>
        /// A float const, so its value is copied into each compiled use.
        /// </summary>
        public const float LABEL_OFFSET = 2.65f;
    }
}
