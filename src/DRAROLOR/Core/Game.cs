/*
 * The scene-level root that creates the game modes, loads resources and forwards each frame to the
 * active mode. Awake records the static instance, builds settings, state and an OpenStateMachine,
 * and calls Initialize; Start then begins loading resources. When the resource manager reports
 * that all resources are loaded, the config is read, AllResourcesLoaded is raised and settings are
 * initialized. The InitUI coroutine then loads game-specific resources and calls InitGame, which
 * creates or re-initializes the modes, raises GameInitialized and activates DefaultGameMode.
 * Update and LateUpdate tick the input manager first and then the current mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.lordazo.DRAROLOR.RIS;
using com.lordazo.DRAROLOR.RMS;
using com.lordazo.DRAROLOR.Utils.States;
using com.lordazo.DRAROLOR.Utils.Exceptions;
using com.lordazo.DRAROLOR.Utils.Core;
using com.lordazo.DRAROLOR.Utils.String;
using UnityEngine;
using com.lordazo.DRAROLOR.CES.Model;
using Logger = com.lordazo.DRAROLOR.Utils.Exceptions.Logger;

namespace com.lordazo.DRAROLOR.Core
{
    /// <summary>
    /// This class is our main class that holds all of the game modes.
    /// It is a singleton class.
    /// </summary>
    public abstract class Game : BaseManager
    {
		public LogLevels logLevel; // global log level
		public bool logResourceLoading; // should the resource manager log to console related to what resources are being loaded

        public string DefaultGameMode;
        /// <summary>
        /// Full type names of the GameMode subclasses to create; each name is also passed to the
        /// constructor as the mode's name, so DefaultGameMode must match one of these strings.
        /// </summary>
        public string [] GameModes;

        protected GameState currentGameState;
        protected GameSettings currentGameSettings;

        public event EventHandler AllResourcesLoaded;
        public event EventHandler GameInitialized;
        /// <summary>
        /// Set in Awake; Instance returns null before that.
        /// </summary>
        protected static Game instance;

        protected ConfigSL config;

        public abstract void StartNewGame(int param);

        public abstract void LoadGameSpecificResources();

        #region Properties   
            public LogLevels LogLevel
            {
                get
                {
                    return logLevel;
                }
                set
                {
                    // Values above None switch the logger on with this filter; None leaves the
                    // logger as it was.
                    logLevel = value;
                    if (value > LogLevels.None)
                    {
                        Logger.Instance.on = true;
                        Logger.Instance.levelFilter = value;
                    }
                }
            }

            public virtual GameState CurrentGameState
            {
                get
                {                     
                    return currentGameState;
                }
                set
                {
                     currentGameState = value;
                }
            }

            public virtual GameSettings CurrentGameSettings
            {
                get
                { 
                    return currentGameSettings;
                }
                set
                {
                    currentGameSettings = value;
                }
            }

        #endregion
    
        #region State machine
            public IStateMachine Modes { get; protected set; }

            public GameMode CurrentGameMode
            {
                get
                {
                    // Null before Awake creates the state machine, and also when the current state
                    // is not a GameMode.
                    if (Modes == null) {
                        return null;
                    }
                    return Modes.CurrentState as GameMode;
                }
            }

            public string CurrentGameModeName
            {
                get
                {
                    return CurrentGameMode == null ? null : CurrentGameMode.Name;
                }
            }
        #endregion

        public static Game Instance
        {
            get
            {
                return instance;
            }
        }

        #region Monobehavior Methods
        public override void Awake()
        {
            base.Awake();

            // Assigned first in Awake so code run by Initialize can already reach Game.Instance.
            instance = this;

            currentGameSettings = new GameSettings();
            currentGameState = new GameState();
            ResourceManager.isLoggingEnabled = logResourceLoading;
            Modes = new OpenStateMachine();

            if (logLevel > LogLevels.None)
            {
                Logger.Instance.on = true;
                Logger.Instance.levelFilter = logLevel;
            }

            Application.targetFrameRate = 60;
            // Keeps the player running when the application loses focus; InFocus records the focus
            // separately.
            Application.runInBackground = true;

            Initialize();
        }

        public override void Start()
        {
            base.Start();
            StartLoadResources();
        }

        /// <summary>
        /// Updates the current game state
        /// </summary>
        public override void Update()
        {
            base.Update();
            // Input is updated before the mode, so the mode reads this frame's input.
            InputManager.Instance.Update(Time.deltaTime);

            if (CurrentGameMode != null)
            {
                CurrentGameMode.Update();
            }
        }

        public override void LateUpdate()
        {
            base.LateUpdate();
            InputManager.Instance.LateUpdate();

            if (CurrentGameMode != null)
            {
                CurrentGameMode.LateUpdate();
            }
        }

        public bool InFocus {get; private set;}

        public void OnApplicationFocus(bool focus)
        {
            InFocus = focus;
        }

        #endregion

        public void ActivateGameMode(string gameModeName)
        {
            // Does nothing when the named mode is already current or when no state has that name.
            if (Modes.IsCurrentState(gameModeName))
                return;

            IState state = Modes.GetState(gameModeName);
            if (state == null)
                return;

			Modes.ActivateState(gameModeName);
		}

		public GameMode GetGameModeByName(string gameModeName)
		{
			IState state = Modes.GetState(gameModeName);

			GameMode mode = state as GameMode;

			return mode;
		}

        /// <summary>
        /// A null save is ignored; otherwise loading runs as a coroutine spread over several
        /// frames.
        /// </summary>
        public void LoadGameWithMode(SaveData save, string gameMode)
        {
            if (save == null) {
                return;
            }

            StartCoroutine(LoadGameCoroutine(save, gameMode));
        }

        public virtual IEnumerator LoadGameCoroutine(SaveData save, string gameMode) 
        {
            PreInitGame();

            // Wait a bit so scoreManagers and such can calculate accurate values if needed!
            yield return new WaitForEndOfFrame();

            CurrentGameState.LoadState(save);

            yield return new WaitForEndOfFrame();

            InitGame();

            yield return new WaitForEndOfFrame();

            // InitGame has already activated DefaultGameMode, so the requested mode takes over
            // afterward; when it is the default, ActivateGameMode returns early.
            ActivateGameMode(gameMode);
        }


        public virtual void ExitGame()
        {
            // Assumes Modes is the OpenStateMachine made in Awake; each state that is a GameMode
            // saves through SaveMode.
            Dictionary<string, IState> states = ((OpenStateMachine)Modes).States;
            foreach (KeyValuePair<string, IState> kvp in states)
            {
                GameMode gameMode = kvp.Value as GameMode;
                if (gameMode == null)
                {
                    continue;
                }
                gameMode.SaveMode();
            }
        }

        protected virtual void StartLoadResources()
        {
            ResourceManager.Instance.AllResourcesLoaded += new EventHandler(ResourceManager_LoadCompleted);
            ResourceObject resourceObject = new ResourceObject(ResourceTypes.XML, ResourceLocationTypes.Internal, "default.resources");
            // Completion of default.resources only queues the resources it lists; the
            // AllResourcesLoaded subscription above continues start-up once all of them finish.
            ResourceManager.Instance.LazyLoadResource(resourceObject).LoadCompleted += new ResourceObjectDelegate(DefaultResourcesLoaded);
        }

        protected virtual void DefaultResourcesLoaded(ResourceObject ro)
        {
            // Load Default Resources
            if (!ro.Empty)
            {
                // An empty default.resources loads nothing further.
                ResourceManager.Instance.LoadResourcesList(((ResourcesListSL)ro.DeserializedObject).resourcesList);
            }
        }

        protected virtual void ResourceManager_LoadCompleted(object sender, EventArgs e)
        {
            // Removing a newly built delegate works because delegates compare equal by target and
            // method, so this handler runs only for the first full load.
            ResourceManager.Instance.AllResourcesLoaded -= new EventHandler(ResourceManager_LoadCompleted);
            // Global stuff that should only occur once when the game loads
            config = ResourceManager.Instance.GetResourcesByTypeAndName<ConfigSL>("config", "general");

            // Listeners see the config already loaded, but settings are initialized only after
            // they return.
            if (AllResourcesLoaded != null)
            {
                AllResourcesLoaded(this, EventArgs.Empty);
            }

            // No matter what we want to init the game settings!
            if (currentGameSettings != null)
            {
                currentGameSettings.Init();
            }

            Shader.WarmupAllShaders();
            
            // Then call init UI
            StartCoroutine(InitUI());
        }

        protected virtual IEnumerator InitUI()
        {
            // Init Settings stuff (alert screen, etc).
            if (currentGameSettings != null)
            {
                currentGameSettings.InitUI();
               
            }

            // Load any project specific resources
            LoadGameSpecificResources();

            // Init our game "modes"
            InitGame();

            yield break;
        }

        protected virtual void PreInitGame()
        {
            // Calls PreInitMode on every state that implements IGameMode, not only on GameMode
            // subclasses.
            Dictionary<string, IState> states = ((OpenStateMachine)Modes).States;
            foreach (KeyValuePair<string, IState> kvp in states)
            {
                IGameMode gameMode = kvp.Value as IGameMode;
                if (gameMode == null) {
                    continue;
                }

                gameMode.PreInitMode();
            }
        }

        protected void CreateGameModes()
        {
            // Returns when modes already exist, so repeated calls never create duplicates.
            if (Modes.Count > 0)
                return;

            // Create and add game modes
            foreach(string gameModeType in GameModes)
            {
                // Create the game mode instance
                Type gmType = StringUtils.GetTypeByName(gameModeType);
                // The type name is also the state name, passed as the mode's single constructor
                // argument.
                GameMode gameMode = (GameMode)Activator.CreateInstance(gmType, gameModeType);
                if (gameMode == null)
                    continue;

                // Add the game mode to the state machine (which manages the modes)
                Modes.AddState(gameMode);

                // If this is the default game mode, initialize it immediately
                if (DefaultGameMode == gameModeType) {
                    // Only the default mode is initialized here; the others get InitMode on a
                    // later InitGame through ReinitGameModes.
                    gameMode.InitMode();
                }
            }
        }

        protected void ReinitGameModes()
        {
            Dictionary<string, IState> states = ((OpenStateMachine)Modes).States;
            foreach (KeyValuePair<string, IState> kvp in states)
            {
                GameMode gameMode = kvp.Value as GameMode;
                if (gameMode == null) {
                    continue;
                }

                // Every GameMode is initialized again, which also resets WasCleared.
                gameMode.InitMode();
            }
        }
 
        protected virtual void InitGame()
        {            
            // Seed the random generator from the current time
            UnityEngine.Random.seed = DateTime.Now.Millisecond;

			// The first call creates the modes; later calls, such as the one from
			// LoadGameCoroutine, re-initialize the existing ones.
			if (Modes.Count == 0)
			{
				CreateGameModes();
			}
			else
			{
				ReinitGameModes();
			}

            // Let any other engine code know that the game has been initialized
            if (GameInitialized != null)
            {
                // Raised before the default mode is activated, so handlers run before
                // DefaultGameMode becomes current.
                GameInitialized(this, EventArgs.Empty);
            }

            // Activate the default game mode
            ActivateGameMode(DefaultGameMode);
        }

        #region Monodevelop methods
            private void OnGUI()
            {
                // Each IMGUI event is handed to the input manager; OnGUI can run several times in
                // one frame.
                InputManager.Instance.OnEvent(Event.current);
            }

            private void OnDrawGizmos()
            {
                if (CurrentGameMode != null) {
                    CurrentGameMode.OnDrawGizmos();
                }
            }
        #endregion

        /// <summary>
        /// config is assigned only after all resources are loaded, so these lookups need that to
        /// have happened first.
        /// </summary>
        public bool HasConfigItem(string name)
        {
            return config.HasItemByName(name);
        }

        public string GetConfigString(string name)
        {
            return config.GetItemByName<ParameterValueSL>(name).GetString;
        }

        public int GetConfigInt(string name)
        {
            return config.GetItemByName<ParameterValueSL>(name).GetInt;
        }

        public float GetConfigFloat(string name)
        {
            return config.GetItemByName<ParameterValueSL>(name).GetFloat;
        }
    }
}
