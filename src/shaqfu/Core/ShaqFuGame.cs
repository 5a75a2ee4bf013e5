/*
 * Runs the game-specific layer on top of the Game base: each init sets the platform, language and
 * input, and a first or forced init also loads the player profile, creates the current save, and
 * loads level, dialogue, bestiary and exclamation tables from internal XML resources into
 * properties other code reads. HUD and camera managers of the session and menu game modes are
 * looked up by mode name on first access and cached. On quit the profile is saved and the current
 * save flushed. A second instance's Awake forces the existing instance to re-init and then
 * destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Model;
using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.RIS;
using com.lordazo.DRAROLOR.RMS;
using com.lordazo.DRAROLOR.Utils;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Model;
using com.lordazo.shaqfu.SystemManagers;
using UnityEngine;
using Debug = UnityEngine.Debug;
using DrarolorComponents = com.lordazo.DRAROLOR.CES.Components;
using SfComponents = com.lordazo.shaqfu.CES.Components;

namespace com.lordazo.shaqfu.Core
{
	public class ShaqFuGame : Game
	{
		/// <summary>
		/// Gate for the full init: when true and no force is given, InitGame stops after platform,
		/// language and input setup.
		/// </summary>
		public bool loaderInit;
		bool destroyLoader;
		SessionCameraManager sessionCamera;
		SessionHUDManager sessionHud;
		MenuHUDManager menuHud;
		[NonSerialized]
		public bool profileLoaded;
        public GameObject TitleScreen;

		bool saveOnExit;
		
		#region Properties
		/// <summary>
		/// Casts the base singleton; yields null when that instance is not a ShaqFuGame.
		/// </summary>
		new public static ShaqFuGame Instance
		{
			get { return instance as ShaqFuGame; }
		}

		/// <summary>
		/// Hides the base property; the getter gives null if the stored state is not an
		/// SFGameState.
		/// </summary>
		new public SFGameState CurrentGameState
		{
			get { return currentGameState as SFGameState; }
			set { currentGameState = value; }
		}

		public ConfigSL GeneralConfig
		{
			get { return config; }
		}

		public ShaqFuProfile Profile { get; private set; }
		public List<LevelData> LevelDatas { get; private set; }
		public BestiaryDatas BestiaryDatas { get; private set; }
		public Dictionary<string, DialogueData> DialogueDatas { get; private set; }
		public Dictionary<KeyCode, string> KeyNames { get; private set; }
		public Dictionary<string, ExclamationData> ExclamationDatas { get; private set; }

		public PLATFORM currentPlatform { get; private set; }

		/// <summary>
		/// Cached after the first lookup. Unlike SessionHud, this getter and MenuHud read the mode
		/// without a null check, so the named mode must exist at first access.
		/// </summary>
		public SessionCameraManager SessionCamera
		{
			get
			{
				return sessionCamera ?? (sessionCamera = (SessionCameraManager)GetGameModeByName("SessionGameMode").CameraManager);
			}
		}

		/// <summary>
		/// Returns null while the session mode is absent and looks again on later calls, since
		/// nothing is cached until the mode is found.
		/// </summary>
		public SessionHUDManager SessionHud
		{
			get
			{
				if (sessionHud == null)
				{
					var mode = GetGameModeByName("SessionGameMode");
					if (mode != null)
					{
						sessionHud = (SessionHUDManager) mode.HUDManager;
					}
				}
				return sessionHud;
			}
		}

		public MenuHUDManager MenuHud
		{
			get
			{
				return menuHud ?? (menuHud = (MenuHUDManager)GetGameModeByName("MenuGameMode").HUDManager);
			}
		}
		#endregion

        #region Lifecircle
		public override void Awake()
		{
			// A second instance forces a full re-init of the existing one, then destroys only this
			// component and sets destroyLoader.
			if (null != Instance)
			{
				// Force an init to sync gameState
				Instance.InitGame(true);
				UnityEngine.Object.DestroyImmediate(this);
				destroyLoader = true;
			}
			else
			{
				base.Awake();
			}
		}
		
		public void OnEnabled()
		{
		}

		public override void Update()
		{
		    base.Update();
		}
		
		public override void LateUpdate()
		{
			// Stats and achievements are updated each frame after the base late update.
			base.LateUpdate();

			StatsAchievementsManager.Instance.LateUpdate();
		}
		
		public void OnDestroy()
		{
		}

	    #endregion

		protected override void InitGame()
		{
			InitGame(false);
		}

		/// <summary>
		/// Platform, language and input run on every call; the rest runs only on first init or when
		/// force is true. Below, the profile must exist before Profile.Change reads it, and
		/// base.InitGame runs before the data tables are loaded.
		/// </summary>
		protected void InitGame(bool force)
		{
            var platform = GetConfigString("platform");
            // The config value is overwritten here, so every build runs with the PC platform.
            platform = "PC";
            SetPlatform(platform);

            var language = Game.Instance.CurrentGameSettings.GetParamValue<string>("language");
            Localization.SetLanguage(language);
            // IndexOf returns -1 when the saved language is not in the list, so that case and the
            // first list entry both fall back to the configured default language.
            if (Array.IndexOf(Localization.Languages, language) <= 0)
            {
                Localization.SetLanguage(GetConfigString("defaultLanguage"));
            }

            InputManager.Instance.Init();

			if (!force && loaderInit)
			{
                return;
			}
			loaderInit = false;
            StatsAchievementsManager.Instance.Initialize(new EmptyStatsApi());

            // Reset gameState
            if (CurrentGameState == null)
            {
                CurrentGameState = new SFGameState();
            }

            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.Init(0.02f);
            }
	        VersionManager.Instance.Init();
			// Profile.Change on the next line reads Profile, so this relies on the load callback
			// having run by the time CreateSaveProfiles returns.
			CreateSaveProfiles(() => { });
            Profile.Change(Profile.currentProfile);
			base.InitGame();
			LoadLevelDatas();
			LoadDialogueDatas();
			LoadBestiaryDatas();
			LoadExclamationDatas();
		}

        private void SetPlatform(string platform, bool invokeCallback = true)
        {
            // Enum.Parse is case-sensitive here and throws ArgumentException for a name that is
            // not a PLATFORM member.
            currentPlatform = (PLATFORM)Enum.Parse(typeof(PLATFORM), platform);
        }

		/// <summary>
		/// Loads the Profile section; a non-empty entity list becomes the profile. Otherwise
		/// default_profile.entity is used (or null when that resource is empty) and saved at once.
		/// onComplete runs before profileLoaded is set and before SaveManager gets a fresh Current
		/// save holding the profile section.
		/// </summary>
		public void CreateSaveProfiles(Action onComplete) 
		{
			SaveImplementation.LoadSectionAsync<EntitiesSL>(SaveSections.Profile.ToString(), result => 
			{
				if (result != null && result.entities != null && result.entities.Length > 0) 
				{
					Profile = new ShaqFuProfile(result);
					onComplete();
				}
				else
				{
					var resource = ResourceManager.Instance.LazyLoadResource(
						new ResourceObject(ResourceTypes.XML, ResourceLocationTypes.Internal, "default_profile.entity"));
					
					Profile = new ShaqFuProfile(resource.Empty ? null : (EntitiesSL)resource.DeserializedObject);
					Profile.Save();
					onComplete();
				}
				profileLoaded = true;
				
				SaveManager.Instance.CurrentSave = new SaveData("Current");
				SaveManager.Instance.CurrentSave.AddSection(SaveSections.Profile, Profile.ProfileSL);
			});
		}

		/// <summary>
		/// The resource must deserialize to ParamObjectsSL; otherwise the as cast gives null and
		/// the foreach throws. Each entry becomes one LevelData, in file order.
		/// </summary>
		void LoadLevelDatas()
		{
			LevelDatas = new List<LevelData>();
			var resource = ResourceManager.Instance.LazyLoadResource(
				new ResourceObject(ResourceTypes.XML, ResourceLocationTypes.Internal, "levels.paramobj"));
			var paramObjs = resource.DeserializedObject as ParamObjectsSL;
			foreach (var paramObjSl in paramObjs.data)
			{
				var levelData = new LevelData();
				ParamObjectSL.SetObjectParameters(typeof (LevelData), levelData, paramObjSl);
				LevelDatas.Add(levelData);
			}
		}

		/// <summary>
		/// Entries are keyed by name, and Dictionary.Add throws on a repeated name, so names must
		/// be unique in the file; the exclamation loader below keeps the same rule.
		/// </summary>
		void LoadDialogueDatas()
		{
			DialogueDatas = new Dictionary<string, DialogueData>();
			var resource = ResourceManager.Instance.LazyLoadResource(
				new ResourceObject(ResourceTypes.XML, ResourceLocationTypes.Internal, "dialogues.paramobj"));
			var paramObjs = resource.DeserializedObject as ParamObjectsSL;
			foreach (var paramObjSl in paramObjs.data)
			{
				var dialogueData = new DialogueData();
				ParamObjectSL.SetObjectParameters(typeof (DialogueData), dialogueData, paramObjSl);
				DialogueDatas.Add(paramObjSl.Name, dialogueData);
			}
		}

		void LoadBestiaryDatas()
		{
			BestiaryDatas = new BestiaryDatas();
			var resource = ResourceManager.Instance.LazyLoadResource(
				new ResourceObject(ResourceTypes.XML, ResourceLocationTypes.Internal, "bestiary.paramobj"));
			var paramObjs = resource.DeserializedObject as ParamObjectsSL;
			foreach (var paramObjSl in paramObjs.data)
			{
				var bestiaryData = new BestiaryData();
				ParamObjectSL.SetObjectParameters(typeof (BestiaryData), bestiaryData, paramObjSl);

				// An entry whose type is any other string, or null, matches no case and is not
				// stored.
				switch (bestiaryData.type)
				{
					case "enemies":
						{
							BestiaryDatas.Enemies.Add(bestiaryData);
							break;
						}
					case "movies":
						{
							BestiaryDatas.Movies.Add(bestiaryData);
							break;
						}
					case "special":
						{
							BestiaryDatas.Special.Add(bestiaryData);
							break;
						}
				}
			}
		}

		void LoadExclamationDatas()
		{
			ExclamationDatas = new Dictionary<string, ExclamationData>();
			var resource = ResourceManager.Instance.LazyLoadResource(
				new ResourceObject(ResourceTypes.XML, ResourceLocationTypes.Internal, "exclamations.paramobj"));
			var paramObjs = resource.DeserializedObject as ParamObjectsSL;
			foreach (var paramObjSl in paramObjs.data)
			{
				var exclamationData = new ExclamationData();
				ParamObjectSL.SetObjectParameters(typeof (ExclamationData), exclamationData, paramObjSl);
				ExclamationDatas.Add(paramObjSl.Name, exclamationData);
			}
		}

		/// <summary>
		/// Resets the game state to its defaults, then loads the current save under the session
		/// game mode.
		/// </summary>
		public override void StartNewGame(int param) 
		{
			CurrentGameState.CreateDefault();
			LoadGameWithMode(SaveManager.Instance.CurrentSave, "SessionGameMode");
		}

		public override void LoadGameSpecificResources()
		{
			// Each keycode config entry maps a KeyCode member name to its display string;
			// Enum.Parse throws on a name KeyCode lacks, and Add throws on a repeated key.
			var keyNameModel = ResourceManager.Instance.GetResourcesByTypeAndName<ConfigSL>("config", "keycode");
			KeyNames = new Dictionary<KeyCode, string>();
			foreach (var parameter in keyNameModel.data)
			{
				KeyNames.Add((KeyCode)Enum.Parse(typeof (KeyCode), parameter.name), parameter.GetString);
			}
		}

		public string GetStringFromConfig(string paramName)
		{
			return GeneralConfig.GetItemByName<ParameterValueSL>(paramName).GetString;
		}

		/// <summary>
		/// Keys missing from KeyNames get spaces from two regex passes, so KeyNames must be loaded
		/// first. Example: Joystick1Button0 becomes Joystick 1Button 0 after the
		/// lowercase-then-uppercase-or-digit pass, then Joystick 1 Button 0 after the
		/// digit-then-uppercase pass.
		/// </summary>
		public string KeyCodeToString(KeyCode keyCode)
		{
			return KeyNames.ContainsKey(keyCode)
				? KeyNames[keyCode]
			    : System.Text.RegularExpressions.Regex.Replace(
			     System.Text.RegularExpressions.Regex.Replace(keyCode.ToString(), "([a-z])([A-Z0-9])", "$1 $2"),
			     "([0-9])([A-Z])", "$1 $2");
		}

		public string GetActionName(string actionName)
		{
			return KeyCodeToString(InputManager.Instance.GetKeyCode(actionName, true));
		}

		/// <summary>
		/// Each step is guarded, so quitting before the profile or save exists skips it; the
		/// profile is saved before the current save is flushed.
		/// </summary>
		public void OnApplicationQuit()
		{
			if (Profile != null)
			{
				Profile.Save();
			}
			if (SaveManager.Instance != null && SaveManager.Instance.CurrentSave != null)
			{
				SaveManager.Instance.CurrentSave.Flush();
			}
		}

	    /// <summary>
	    /// Builds an EventedList for each listed component type; each assignment replaces the
	    /// previous one in the local, and nothing is returned.
	    /// </summary>
	    public void _dummyMethod()
	    {
	        IList _dummy;
            _dummy = new EventedList<DrarolorComponents.AIComponent>();
            _dummy = new EventedList<SfComponents.Ai.AIAttackComponent>();
            _dummy = new EventedList<DrarolorComponents.PrefabComponent>();
            _dummy = new EventedList<SfComponents.AnimatorProxyComponent>();
            _dummy = new EventedList<DrarolorComponents.GameObjectComponent>();
            _dummy = new EventedList<DrarolorComponents.EntityComponent>();
            _dummy = new EventedList<SfComponents.ZoneComponent>();
            _dummy = new EventedList<SfComponents.Mods.ModInventoryComponent>();
            _dummy = new EventedList<SfComponents.TutorialComponent>();
            _dummy = new EventedList<DrarolorComponents.PrefabComponent>();
            _dummy = new EventedList<DrarolorComponents.TransformComponent>();
            _dummy = new EventedList<SfComponents.AttackVoiceOverComponent>();
            _dummy = new EventedList<SfComponents.ZoneSpawnComponent>();
            _dummy = new EventedList<SfComponents.BattleSpawnComponent>();
            _dummy = new EventedList<SfComponents.TeleportComponent>();
            _dummy = new EventedList<DrarolorComponents.StringsComponent>();
            _dummy = new EventedList<SfComponents.PauseComponent>();
            _dummy = new EventedList<SfComponents.InteractiveZoneComponent>();
            _dummy = new EventedList<SfComponents.SoundComponent>();
            _dummy = new EventedList<DrarolorComponents.HealthComponent>();
            _dummy = new EventedList<DrarolorComponents.MecanimComponent>();
            _dummy = new EventedList<SfComponents.ActorComponent>();
            _dummy = new EventedList<SfComponents.Mods.ModComponent>();
            _dummy = new EventedList<SfComponents.FinisherCollectorComponent>();
            _dummy = new EventedList<SfComponents.CustomModComponent>();
            _dummy = new EventedList<SfComponents.HoldComponent>();
            _dummy = new EventedList<SfComponents.AutoSpellComponent>();
            _dummy = new EventedList<SfComponents.PlayerSwitchComponent>();
            _dummy = new EventedList<SfComponents.ContextSocketComponent>();
            _dummy = new EventedList<SfComponents.ShaqDieselComponent>();
            _dummy = new EventedList<SfComponents.DanceComponent>();
            _dummy = new EventedList<SfComponents.AutoContextActionComponent>();
            _dummy = new EventedList<SfComponents.ScalerComponent>();
            _dummy = new EventedList<SfComponents.RaycastComponent>();
            _dummy = new EventedList<SfComponents.SpecialMoveComponent>();
            _dummy = new EventedList<SfComponents.ContextActionComponent>();
            _dummy = new EventedList<SfComponents.CameraTrackingComponent>();
            _dummy = new EventedList<SfComponents.PlayerUIComponent>();
            _dummy = new EventedList<SfComponents.ShaqCharacterControllerComponent>();
            _dummy = new EventedList<DrarolorComponents.InputComponent>();
            _dummy = new EventedList<SfComponents.BattleComponent>();
            _dummy = new EventedList<DrarolorComponents.EnergyComponent>();
            _dummy = new EventedList<SfComponents.BattleStatsComponent>();
            _dummy = new EventedList<SfComponents.WinLoseConditionComponent>();
            _dummy = new EventedList<SfComponents.HoldContextComponent>();
            _dummy = new EventedList<SfComponents.RandomParameterComponent>();
            _dummy = new EventedList<SfComponents.RandomMaterialComponent>();
            _dummy = new EventedList<DrarolorComponents.RotationComponent>();
            _dummy = new EventedList<SfComponents.EffectSpawnComponent>();
            _dummy = new EventedList<DrarolorComponents.AIComponent>();
            _dummy = new EventedList<SfComponents.Ai.AIAttackComponent>();
            _dummy = new EventedList<SfComponents.AttackBackComponent>();
	    }
    }
}
