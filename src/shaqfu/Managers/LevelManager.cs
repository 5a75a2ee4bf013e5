/*
 * Loads and unloads game levels and shows their progress on a loading view. LoadLevel checks that
 * no load is running and that the chapter is unlocked, then starts the StartLoadingLevel
 * coroutine. That coroutine reads the level's entity descriptions, loads the scene, starts the
 * session game paused, and creates zones, the player, pools, scene objects, actors and
 * checkpoints. It then waits for a key on PC, sets the level music and resumes play. Unloading
 * runs PrepareLevelUnload, a world clear, FinishLevelUnloading and DoAfterUnload, either as a
 * coroutine or in one call. IsLoading, AsyncOperation, levelLoader, loadingView and _menuGameMode
 * tie the two paths together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Core;
using com.lordazo.DRAROLOR.CES.Model;
using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.RMS;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.DRAROLOR.Utils.Core;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Helpers;
using com.lordazo.shaqfu.CES.Helpers;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.GUI;
using com.lordazo.shaqfu.Model;
using com.lordazo.shaqfu.Unity;
using com.lordazo.shaqfu.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Scripting;
using UnityStandardAssets.ImageEffects;

namespace com.lordazo.shaqfu.Managers
{
    /// <summary>
    /// Scene-level manager reached through the static Instance. Besides loading, it also writes
    /// chapter unlocks and points to the player profile.
    /// </summary>
    public class LevelManager : BaseManager
    {
        #region Fields

        /// <summary>
        /// Assigned in Start, so Instance stays null until this component has started.
        /// </summary>
        private static LevelManager _instance;
        /// <summary>
        /// Maps a group name to entity indexes. Only "enemy" is filled, by PlacingActors. The
        /// dictionary is replaced in Start and in PrepareLevelUnload.
        /// </summary>
        public Dictionary<string, List<int>> Groups;
        /// <summary>
        /// Built and parsed once per load from the level XML, and dropped to null in
        /// PrepareLevelUnload.
        /// </summary>
        private SessionEntitiesBuilder builder; //Created after loading level resources
        /// <summary>
        /// Handle of the running StartLoadingLevel coroutine. PrepareLevelUnload stops it if it is
        /// set, and the coroutine sets it back to null when it ends.
        /// </summary>
        public Coroutine levelLoader;
        /// <summary>
        /// The scene name plus "Resources". It is used as the name for the resource log and the
        /// factory cache dump written near the end of a load.
        /// </summary>
        private string _resourcesSceneName;
        /// <summary>
        /// Fetched at the start of every load. Unload paths use it without a null check, but they
        /// only get that far once CurrentLevelLoaded is set, which happens after this assignment.
        /// </summary>
        private LoadingViewController loadingView;
        /// <summary>
        /// Captured in PrepareLevelUnload. Its DirtyLevelInfo decides whether the unload ends in
        /// the menu or another level load follows.
        /// </summary>
        private MenuGameMode _menuGameMode;
        /// <summary>
        /// Set in DoAfterUnload when another level load follows the unload. It makes
        /// SetLoadProgress map the level load into the upper part of the bar.
        /// </summary>
        private bool _loadingFromLevel;
	    #endregion

        #region Special Methods

        /// <summary>
        /// base.Start runs first, then the singleton, Groups and MaskMapping are set. LoadLevel and
        /// PlacingActors rely on all three.
        /// </summary>
        public override void Start()
        {
            base.Start();
            _instance = this;
            Groups = new Dictionary<string, List<int>>();
            MaskMapping = new MaskMapping();
        }

        /// <summary>
        /// Coroutine behind LoadLevel. A negative zoneIndex starts the player at the named
        /// checkpoint. Otherwise zoneIndex is the entity index whose transform gives the start
        /// position, and the intro movie and checkpoint activation are skipped. Progress moves from
        /// 0.3 up to 1.0 in fixed steps.
        /// </summary>
        IEnumerator StartLoadingLevel(LevelData levelData, string checkPointName, int zoneIndex)
        {
            // The level name below is `levelData.name`, while the scene loaded is `SceneName`;
            // these can differ.
            _resourcesSceneName = levelData.SceneName + "Resources";
            IsLoading = true;
            // Casts the current game mode's HUD manager to UIHudManager; this throws if it is
            // another type.
            loadingView = ((UIHudManager)ShaqFuGame.Instance.CurrentGameMode.HUDManager).GetViewController<LoadingViewController>();
            VersionManager.Instance.IsHellEffect = levelData.isHellEffect;

            // Clears old activators before CreateInteractiveObjects registers this level's
            // activators.
            ActivatorManager.Instance.Clear();

            // Difficulty coefficients come from config and are registered under keys 0, 1 and 2,
            // for easy, normal and hard, on both the HP and damage scales.
            var easyHp = ShaqFuGame.Instance.GetConfigFloat("easyHpCoeff");
            var normalHp = ShaqFuGame.Instance.GetConfigFloat("normalHpCoeff");
            var hardHp = ShaqFuGame.Instance.GetConfigFloat("hardHpCoeff");

            var easyDamage = ShaqFuGame.Instance.GetConfigFloat("easyDamageCoeff");
            var normalDamage = ShaqFuGame.Instance.GetConfigFloat("normalDamageCoeff");
            var hardDamage = ShaqFuGame.Instance.GetConfigFloat("hardDamageCoeff");

            ZoneManager.Instance.HpScales.AddScale(0, easyHp);
            ZoneManager.Instance.HpScales.AddScale(1, normalHp);
            ZoneManager.Instance.HpScales.AddScale(2, hardHp);

            ZoneManager.Instance.DamageScales.AddScale(0, easyDamage);
            ZoneManager.Instance.DamageScales.AddScale(1, normalDamage);
            ZoneManager.Instance.DamageScales.AddScale(2, hardDamage);

            var levelName = levelData.name;
            var sceneName = levelData.SceneName;
            // The level and waves XML are requested here. Their deserialized objects are read only
            // after the music preload below has finished.
            var levelXmlResObj = ResourceManager.Instance.LazyLoadResource(new ResourceObject(ResourceTypes.XML,
                ResourceLocationTypes.Internal, levelData.level));
            var wavesXmlResObj = ResourceManager.Instance.LazyLoadResource(new ResourceObject(ResourceTypes.XML,
                ResourceLocationTypes.Internal, levelData.waves));

            int maxLive = 7;

            if (levelName == "Sunset")
                maxLive = 7;
            else if (levelName == "HellCity")
                maxLive = 7;
            
            ZoneManager.Instance.MaxLive = maxLive;

            // Waits for the level's music themes to preload before any entity data is parsed.
            yield return StartCoroutine(AudioManager.Instance.PreloadThemes(0.1f, levelName));

            var entities = levelXmlResObj.DeserializedObject as EntitiesSL;
            WavesSl = wavesXmlResObj.DeserializedObject as EntitiesSL;

            // The interactive, actors and projectiles sets are looked up by resource ID, so they
            // must already be loaded. A missing or wrongly typed resource becomes null through
            // `as`.
            var interactiveSl = ResourceManager.Instance
                .GetResourceByID(EntityWorld.CreateResourceID("interactive", "entity")).DeserializedObject as
                EntitiesSL;
            ActorsSl = ResourceManager.Instance
                .GetResourceByID(EntityWorld.CreateResourceID("actors", "entity")).DeserializedObject as EntitiesSL;
            ProjectilesSl = ResourceManager.Instance
                .GetResourceByID(EntityWorld.CreateResourceID("projectiles", "entity")).DeserializedObject as EntitiesSL;


            // The session mode is fetched by name here but becomes the current state only after
            // StartNewGame below.
            var sessionGm = (SessionGameMode)Game.Instance.Modes.GetState("SessionGameMode");

            builder = new SessionEntitiesBuilder();
            builder.ParseLevel(entities);

            // Takes the first lighting entity for the fog setup. The level XML must contain at
            // least one.
            var lighting = builder.GetLightings().entities[0];

            // Single mode replaces all loaded scenes with the level scene.
            AsyncOperation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);

            while (!AsyncOperation.isDone)
            {
                // Scene loading fills level progress 0.3 to 0.6; for example, a scene progress of
                // 0.5 gives 0.3 + 0.15 = 0.45.
                SetLoadProgress(true, 0.3f + 0.3f * AsyncOperation.progress);
                yield return null;
            }

            CurrentLevelLoaded = sceneName;
            // Subscribers are told about the new scene before any of its entities exist.
            OnChangeLevel(CurrentLevelLoaded);
            AsyncOperation = null;
            SetLoadProgress(true, 0.6f);
            yield return null;


            Renderer[] renderers = UnityEngine.Object.FindObjectsOfType<Renderer>();
            foreach (Renderer r in renderers)
            {
                if (r != null && (null != r.sharedMaterial) && (r.sharedMaterial.mainTexture != null))
                {
                    int w = r.sharedMaterial.mainTexture.width;
                }
            }

            SetLoadProgress(true, 0.7f);
            yield return null;
            var checkPoints = builder.GetCheckPoints();
            // Rebuilt on each load. Add throws on a duplicate checkpoint name. The theme is
            // optional and stays null when the checkpoint has no MainThemeComponent themeName.
            CheckPoints = new Dictionary<string, CheckPoint>();
            foreach (EntitySL checkPoint in checkPoints.entities)
            {
                CheckPoints.Add(checkPoint.name, new CheckPoint(
                    checkPoint.GetParameterValue(typeof (TransformComponent), "x").GetFloat,
                    checkPoint.GetParameterValue(typeof (TransformComponent), "y").GetFloat,
                    checkPoint.GetParameterValue(typeof (TransformComponent), "z").GetFloat,
                    checkPoint.GetParameterValue("TargetCameraPosition", "y").GetFloat,
                    checkPoint.GetParameterValue("TargetCameraPosition", "z").GetFloat,
					checkPoint.HasParameter("MainThemeComponent", "themeName") ? checkPoint.GetParameterValue("MainThemeComponent", "themeName").GetString : null
                    ));
                // Yields once per checkpoint, spreading the work over frames.
                yield return null;
            }

			// A checkpoint theme overrides the level's musicTheme. The indexer throws if
			// checkPointName is not one of the parsed checkpoints. The result is applied only
			// after the key press, and the menu theme plays until then.
			var theme = string.IsNullOrEmpty(CheckPoints[checkPointName].themeName) ? levelData.musicTheme : CheckPoints[checkPointName].themeName;
			sessionGm.MusicTheme = ShaqFuGame.Instance.GetConfigString("menuTheme");

            // Starts the session, then waits frame by frame until SessionGameMode is the current
            // state before touching its world.
            Game.Instance.StartNewGame(0);

            while (!Game.Instance.Modes.IsCurrentState("SessionGameMode"))
            {
                yield return null;
            }

            // The game stays paused with the menu snapshot for the rest of setup; play resumes
            // only at the end.
            Game.Instance.CurrentGameState.SetPlayState(PlayStateTypes.PAUSE);
            AudioManager.Instance.TransitionToSnapshots("Menu", 0f);

            // Add camera
            SessionCameraManager cameraManager = ShaqFuGame.Instance.SessionCamera;
            // The camera path prefab is loaded from "Prefabs/" plus the level's cameraPath and
            // handed to the session camera, which then also sets up fog from the lighting entity.
            TestCamera cameraPath = ResourceManager.LoadUnityResource("Prefabs/" + (levelData.cameraPath),
                typeof (TestCamera)) as TestCamera;
            cameraManager.SetCameraPath(cameraPath);
            LevelHelper.SetupFog(cameraManager.CurrentCamera.GetComponent<GlobalFog>(), lighting);

            // Add Zones
            var indexes = EntityHelper.CreateAndActivateEntities(sessionGm.EntityWorld, builder.GetLevelEntities());

            // placing Actions
            var ActionsSl = ResourceManager.Instance
                .GetResourceByID(EntityWorld.CreateResourceID("actions", "entity")).DeserializedObject as EntitiesSL;
            // Action entities are registered under their entityName so later code can find them
            // with GetIndex; waves are registered the same way below.
            var actionsIndexes = sessionGm.EntityWorld.CreateEntitiesFromSave(ActionsSl);
            var entityComponents = sessionGm.EntityWorld.ComponentsManager.GetComponentsMapByType<EntityComponent>();

            foreach (int i in actionsIndexes)
                sessionGm.EntityWorld.SetIndex(entityComponents[i].entityName, i);


            // placing Waves
            var waveIndexes = sessionGm.EntityWorld.CreateEntitiesFromSave(WavesSl);
            // The EntityComponent map is fetched again after the wave entities are created, before
            // their names are read.
            entityComponents = sessionGm.EntityWorld.ComponentsManager.GetComponentsMapByType<EntityComponent>();

            foreach (int i in waveIndexes)
                sessionGm.EntityWorld.SetIndex(entityComponents[i].entityName, i);

            // Add throws if "enemy" already exists, so this needs a Groups map fresh from Start or
            // PrepareLevelUnload.
            Groups.Add("enemy", new List<int>());

            // Add Player
            GenericCoroutine<int[]> requestPlayer =
                this.StartCoroutine<int[]>(sessionGm.EntityWorld.CreateEntityOnTheRunAsync(builder.GetPlayer()));
            // Waits for the async player creation; the first returned index is the player, which
            // is then activated and stored as PlayerIndex.
            yield return requestPlayer.coroutine;
            var playerIndex = requestPlayer.Value[0];
            sessionGm.EntityWorld.ActivateEntity(playerIndex);
            sessionGm.EntityWorld.PlayerIndex = playerIndex;

            // Add Helpers
            EntityHelper.CreateHelpers(builder.GetHelpers());

            // Set start music - Menu
            var musicProcessorIndex = sessionGm.EntityWorld.GetIndex("musicIndex");
            // The music processor registered as "musicIndex" gets full volume and the menu theme.
            // Like every component change in this file, it is written back with SetElement.
            var musicProcessorComponents =
                sessionGm.EntityWorld.ComponentsManager.GetComponentsMapByType<MusicProcessorComponent>();
            var musicProcessorComponent = musicProcessorComponents[musicProcessorIndex];
            musicProcessorComponent.DefaultVolume = 1f;
            musicProcessorComponent.DefaultMusicTheme = ShaqFuGame.Instance.GetConfigString("menuTheme");
            musicProcessorComponents.SetElement(musicProcessorIndex, musicProcessorComponent);

            // Place player at start
            var transformComponents = sessionGm.EntityWorld.ComponentsManager.GetComponentsMapByType<TransformComponent>();
            var playerTransformComponent = transformComponents[playerIndex];

            // For a checkpoint start, the checkpoint position is dropped to the ground with index
            // -1. For a zone start, the zone entity's own position is used with its index.
            if (zoneIndex < 0)
            {
                playerTransformComponent.SetPosition(PhysicsUtils.GetGroundPosition(-1, CheckPoints[checkPointName].position));
            } else
            {
                playerTransformComponent.SetPosition(PhysicsUtils.GetGroundPosition(zoneIndex, transformComponents[zoneIndex].Position));
            }

            // Deactivate all Zones with left bound less than Player
            var zoneComponents = sessionGm.EntityWorld.ComponentsManager.GetComponentsMapByType<ZoneComponent>();
            // Each created level entity that has waves and whose collider ends left of the player
            // is deactivated and counted as a completed zone. This keeps already-passed zones from
            // starting their waves.
            for (int i = 0; i < indexes.Length; i++)
            {
                int index = indexes[i];
                ZoneComponent zoneComponent = zoneComponents[index];
                // Entities with a null or empty waves array are left untouched.
                if (zoneComponent.waves == null || zoneComponent.waves.Length == 0)
                {
                    continue;
                }
                TransformComponent zoneTransform = transformComponents[index];
                BoxCollider collider = zoneTransform.GameObject.GetComponent<BoxCollider>();
                // A strict comparison: a player exactly at the collider's right edge leaves the
                // zone active.
                if (playerTransformComponent.Position.x > collider.bounds.max.x)
                {
                    sessionGm.EntityWorld.DeactivateEntity(index);
                    //Fix chapter name (e.g. 1%a = 1)
                    string chapterNumber = zoneTransform.GameObject.name.Split('%')[0];
                    // The part of the object name before the first '%' is the chapter id; "3%b"
                    // gives "3", and a name without '%' is used whole.
                    ZoneManager.Instance.AddZoneCompleted(chapterNumber);
                }
                yield return null;
            }

            // Point the camera left bound to the right left bound
            if (zoneIndex < 0)
            {
                // The camera's left bound matches the start point, so the camera cannot scroll
                // back past where the player begins.
                cameraManager.LeftBound = CheckPoints[checkPointName].position.x;
            } else
            {
                cameraManager.LeftBound = transformComponents[zoneIndex].Position.x;
            }

            // Called after LeftBound is set, so the move respects the new bound.
            cameraManager.MoveToPlayer();

            // Pools are built in order: effects, then actors, projectiles and loot. Actors and
            // interactive objects are created only after their pools exist.
            SetLoadProgress(true, 0.75f);
            yield return null;

            // Create main pool
            yield return StartCoroutine(EntityHelper.CreatePool("effects", levelData.disablePoolMask, levelData.enablePoolMask));

            SetLoadProgress(true, 0.8f);
            yield return null;

            // Create actor pool
            yield return StartCoroutine(EntityHelper.CreatePoolFromList(ActorsSl, levelData.actorsPool));

            SetLoadProgress(true, 0.9f);
            yield return null;

            // Create projectile pool
            var lootSL = ResourceManager.Instance
                .GetResourceByID(EntityWorld.CreateResourceID("loot", "entity")).DeserializedObject as EntitiesSL;

            // Projectiles use the level's pool masks, while loot is pooled without masks.
            yield return StartCoroutine(EntityHelper.CreatePoolFromEntitiesSl(ProjectilesSl, "projectiles", levelData.disablePoolMask, levelData.enablePoolMask));
            yield return StartCoroutine(EntityHelper.CreatePoolFromEntitiesSl(lootSL, "loot"));

            // Create interactive objects
            yield return StartCoroutine(CreateInteractiveObjects(playerTransformComponent.Position.x, sessionGm.EntityWorld, interactiveSl, lootSL, ProjectilesSl));

            // Placing actors
            yield return StartCoroutine(PlacingActors(sessionGm.EntityWorld, builder.GetActors(), playerTransformComponent.GameObject.transform.position.x));
            // Progress 1.0 and IsLoading false are set before the checkpoints and the key wait,
            // which still run inside this coroutine.
            SetLoadProgress(true, 1f);
            yield return null;
            IsLoading = false;

            // Creating Checkpoints
            ZoneManager.Instance.SpawnOffset = (levelData.spawnOffset > 0) ? levelData.spawnOffset : ShaqFuGame.Instance.GetConfigFloat("spawnOffset");
            // The CheckPoint template from the interactive set is used to create one checkpoint
            // entity per qualifying chapter.
            EntitySL checkPointSL = ResourceManager.Instance.GetEntityByID(EntityWorld.CreateResourceID("interactive", "entity"), "CheckPoint");
            // Counts every chapter, including skipped ones, so it is the chapter's position in
            // levelData.chapters. For example, in [typed, A, B], chapter B gets Index 2.
            int index1 = 0;
            foreach (LevelChapter chapter in levelData.chapters)
            {
                // Only chapters with an empty Type and a checkpoint that exists in this level get
                // an entity.
                if (string.IsNullOrEmpty(chapter.Type) && CheckPoints.ContainsKey(chapter.CheckPointName))
                {
                    CheckPoint checkpoint = CheckPoints[chapter.CheckPointName];
                    // Creates the entity from the template, activates it, and places it on the
                    // ground at the checkpoint's position.
                    int cpIndex = sessionGm.EntityWorld.CreateEntityOnTheRun(checkPointSL)[0];
                    sessionGm.EntityWorld.ActivateEntity(cpIndex);
                    var transformComponents1 =
                        sessionGm.EntityWorld.ComponentsManager.GetComponentsMapByType<TransformComponent>();
                    var cpComponents =
                        sessionGm.EntityWorld.ComponentsManager.GetComponentsMapByType<CheckPointComponent>();
                    transformComponents1[cpIndex].SetPosition(PhysicsUtils.GetGroundPosition(cpIndex,
                        checkpoint.position));
                    var cpComponent = cpComponents[cpIndex];
                    cpComponent.Index = index1;
                    cpComponent.CompletedZone = chapter.CompletedZone;
                    // Only the checkpoint the level was started from is marked activated, with its
                    // chapter unlocked, and only for a checkpoint start, not a zone start.
                    if (checkPointName == chapter.CheckPointName && zoneIndex < 0)
                    {
                        var mecanimComponents =
                            sessionGm.EntityWorld.ComponentsManager.GetComponentsMapByType<MecanimComponent>();
                        var cpMecanim = mecanimComponents[cpIndex];
                        // Firing this trigger shows the checkpoint in its reached state. It is
                        // fired here for the start checkpoint and again below for any chapter with
                        // a CompletedZone.
                        cpMecanim.SetTrigger("ActionEndTrigger", "level");
                        mecanimComponents.SetElement(cpIndex, cpMecanim);
                        cpComponent.Activated = true;
                        // Unlocks the chapter by its index and makes it CurrentCheckpointIndex.
                        UnlockChapter(index1);
                    }
                    if (!string.IsNullOrEmpty(chapter.CompletedZone))
                    {
                        var mecanimComponents =
                            sessionGm.EntityWorld.ComponentsManager.GetComponentsMapByType<MecanimComponent>();
                        var cpMecanim = mecanimComponents[cpIndex];
                        cpMecanim.SetTrigger("ActionEndTrigger", "level");
                        mecanimComponents.SetElement(cpIndex, cpMecanim);
                    }
                    // Index, CompletedZone and Activated are stored only here, after both branches
                    // have run.
                    cpComponents.SetElement(cpIndex, cpComponent);
                }
                index1++;
                yield return null;
            }

            // HUD
            var hud = ShaqFuGame.Instance.SessionHud;
            // Resets the session HUD, then waits two frames before changing the audio snapshot.
            hud.Reset();
            yield return null;
            yield return null;

            // Transition music back to Pause which will be the default snapshot
            AudioManager.Instance.TransitionToSnapshots("Pause", 2.5f);
            // Shows the key prompt, then dumps the resource loading log and factory cache under
            // _resourcesSceneName.
            yield return null;

            loadingView.ShowPressAnyKey();
            //Write Resources
            ResourceManager.WriteResourcesLoadingLogToFile(_resourcesSceneName);
            EWFactory.DumpCacheToFile(_resourcesSceneName);

            // Only PC waits for any key; other platforms continue straight away.
            if (ShaqFuGame.Instance.currentPlatform == PLATFORM.PC)
            {
                while (true)
                {
                    if (Input.anyKeyDown)
                    {
                        break;
                    }
                    yield return null;
                }
            }
	        // The theme chosen earlier replaces the menu theme in the session, the music processor
	        // and the AudioManager.
	        sessionGm.MusicTheme = theme;
			musicProcessorComponent = musicProcessorComponents[musicProcessorIndex];
			musicProcessorComponent.DefaultMusicTheme = sessionGm.MusicTheme;
			musicProcessorComponents.SetElement(musicProcessorIndex, musicProcessorComponent);
			AudioManager.Instance.SetMainTheme (theme);

            // Play resumes only after the key press, so nothing moves while the prompt is shown.
            Game.Instance.CurrentGameState.SetPlayState(PlayStateTypes.PLAY);

            // Play intro movie
            if (!string.IsNullOrEmpty(levelData.introMovie) && checkPointName == CheckPoints.Keys.First() && !Restarted && zoneIndex < 0)
            {
                // The intro movie plays only if the level has one, the start checkpoint is the
                // first key in CheckPoints, Restarted is false, and this is not a zone start.
                // Otherwise the game HUD is shown.
                hud.ShowMovieHUD(levelData.introMovie, false);
            } else
            {
                hud.ShowGameHUD();
            }
            // Clearing Restarted lets a later fresh load show the intro again. Clearing
            // levelLoader stops PrepareLevelUnload from stopping a finished coroutine.
            Restarted = false;
            levelLoader = null;
        }

        /// <summary>
        /// Turns a scene placeholder into a pooled activator. It copies the transform, optionally
        /// grounds the position using index -10, and destroys the placeholder. It then ensures a
        /// pool of poolCount entities (0 or less becomes 10) and returns the index from the AI or
        /// plain activator list.
        /// </summary>
        private int CreateActivator(bool isAiAttack, bool isRotateChild, InteractiveObject original, EntitySL entitySl, int poolCount = 10, bool onGround = false)
        {
            var position = original.gameObject.transform.position;
            var rotation = original.gameObject.transform.rotation;
            var scale = original.gameObject.transform.localScale;
            var name = original.EntityName;
            if (onGround)
                position = PhysicsUtils.GetGroundPosition(-10, position);
            UnityEngine.Object.Destroy(original.gameObject);
            if (poolCount <= 0)
                poolCount = 10;

            EntityHelper.CreatePoolForEntity(entitySl, poolCount);

            return isAiAttack
                ? ActivatorManager.Instance.AddAiActivator(name, isRotateChild, position, scale, rotation)
                : ActivatorManager.Instance.AddActivator(name, isRotateChild, original.CustomActivatorGap, position, scale, rotation);
        }

        /// <summary>
        /// Adopts every InteractiveObject found in the scene into the entity world. Right-only
        /// objects behind the player are destroyed, activators go to CreateActivator, and the rest
        /// become entities that reuse the scene GameObject. Yields after each object and each
        /// setup.
        /// </summary>
        private IEnumerator CreateInteractiveObjects(float playerPos, EntityWorld entityWorld, EntitiesSL interactiveEntities, EntitiesSL lootEntities, EntitiesSL projectileEntities)
        {
            var interactiveObjects = UnityEngine.Object.FindObjectsOfType<InteractiveObject>();
            var goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            var soundComponents = entityWorld.ComponentsManager.GetComponentsMapByType<SoundComponent>();
            var actorComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ActorComponent>();
            
            foreach (InteractiveObject interactiveObject in interactiveObjects)
            {
                // Right-only objects left of the player's start x are removed, since the player
                // begins past them.
                if (interactiveObject.IsRightOnly)
                {
                    if (interactiveObject.transform.position.x < playerPos)
                    {
                        UnityEngine.Object.Destroy(interactiveObject.gameObject);
                        continue;
                    }
                }

                EntitySL interactiveSL;
                // EntityType picks the template set: "loot", "projectile", or the interactive set
                // for anything else. The template is then merged with RecursiveMerge before use.
                if (interactiveObject.EntityType == "loot")
                {
                    interactiveSL = lootEntities.GetEntityWithName(interactiveObject.EntityName);
                }
                else if (interactiveObject.EntityType == "projectile")
                {
                    interactiveSL = projectileEntities.GetEntityWithName(interactiveObject.EntityName);
                }
                else
                {
                    interactiveSL = interactiveEntities.GetEntityWithName(interactiveObject.EntityName);
                }

                interactiveSL = interactiveSL.RecursiveMerge();
                

                if (interactiveObject.IsActivator)
                {
                    // Activators create no entity here. Each tweak string uses only its first ';'
                    // segment, read as "param=value" with invariant culture. For example,
                    // "delay=1.5;x=2" gives param "delay" and value 1.5.
                    var activatorIndex = CreateActivator(interactiveObject.IsAiAttack, interactiveObject.IsRotateChild, interactiveObject, interactiveSL, interactiveObject.PoolCount, interactiveObject.ActivatorOnGround);
                    if (activatorIndex >= 0)
                    {
                        if (!string.IsNullOrEmpty(interactiveObject.AiOrdersInitialTweak))
                        {
                            var tweaks = interactiveObject.AiOrdersInitialTweak.Split(';');
                            var tweak = tweaks[0];
                            var d = tweak.Split('=');
                            ActivatorManager.Instance.AiActivators.InnerList[activatorIndex].InitialDelayParam = d[0];
                            ActivatorManager.Instance.AiActivators.InnerList[activatorIndex].InitialDelayValue = Single.Parse(d[1], CultureInfo.InvariantCulture);
                        }
                        if (!string.IsNullOrEmpty(interactiveObject.AiOrdersDelayTweak))
                        {
                            var tweaks = interactiveObject.AiOrdersDelayTweak.Split(';');
                            var tweak = tweaks[0];
                            var d = tweak.Split('=');
                            ActivatorManager.Instance.AiActivators.InnerList[activatorIndex].DelayParam = d[0];
                            ActivatorManager.Instance.AiActivators.InnerList[activatorIndex].DelayValue = Single.Parse(d[1], CultureInfo.InvariantCulture);
                        }
                    }
                    continue;
                }

                // The first created index is the root. A negative root skips the object and leaves
                // its scene GameObject in place.
                var newIndexes = entityWorld.CreateEntity(interactiveSL);
                var interactiveIndex = newIndexes[0];
                if (interactiveIndex < 0)
                {
                    continue;
                }

                // The scene GameObject replaces the generated one: it moves into the world
                // container, takes the generated name, and is re-bound to the component before the
                // generated object is destroyed.
                var go = interactiveObject.gameObject;
                go.transform.parent = entityWorld.Container.transform;
                var goComponent = goComponents[interactiveIndex];
                go.name = goComponent.gameObject.name;
                UnityEngine.Object.Destroy(goComponent.gameObject);
                goComponent.Init(go);
                goComponents.SetElement(interactiveIndex, goComponent);

                // Every index returned by CreateEntity, root and children, gets the factory's
                // setup, with one frame per index.
                foreach (var index in newIndexes)
                {
                    entityWorld.entityWorldFactory.OnSetupEntity(index);
                    yield return null;
                }

                // Activated with false, then the GameObject is enabled explicitly.
                entityWorld.ActivateEntity(interactiveIndex, false);

                goComponent.gameObject.SetActive(true);


                // Sounds are paused because the game is still paused during loading.
                if (entityWorld.EntityHasComponent(interactiveIndex, typeof(SoundComponent)))
                {
                    SoundHelper.PauseSound(soundComponents[interactiveIndex]);
                }
                if (!String.IsNullOrEmpty(actorComponents[interactiveIndex].lookupName))
                {
                    // Registers the object under lookupName plus the first unused suffix from 0 to
                    // 100. If "door0" and "door1" are taken, it becomes "door2"; if all 101 are
                    // taken, "door101" is used.
                    if (actorComponents[interactiveIndex].lookupAutoIncrement)
                    {
                        int i;

                        for (i = 0; i <= 100; ++i)
                        {
                            if (entityWorld.GetIndex(actorComponents[interactiveIndex].lookupName + i) < 0)
                                break;
                        }

                        entityWorld.SetIndex(actorComponents[interactiveIndex].lookupName + i, interactiveIndex);
                    }
                    else
                    {
                        entityWorld.SetIndex(actorComponents[interactiveIndex].lookupName, interactiveIndex);
                    }
                }
                // Battle spawners get an "activated" event as soon as they are placed.
                var battleSpawnComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleSpawnComponent>();
                if (entityWorld.EntityHasComponent(interactiveIndex, typeof(BattleSpawnComponent)))
                {
                    BattleSpawnComponent battleSpawnComponent = battleSpawnComponents[interactiveIndex];
                    battleSpawnComponent.AddEvent("activated");
                    battleSpawnComponents.SetElement(interactiveIndex, battleSpawnComponent);
                }

                yield return null;
            }
        }

        /// <summary>
        /// Takes actors from the pool and places them at their saved positions. Actors left of minX
        /// that belong to a zone are skipped, and each placed actor goes into Groups["enemy"].
        /// Yields once per actor.
        /// </summary>
        private IEnumerator PlacingActors(EntityWorld entityWorld, EntitiesSL actorEntities, float minX)
        {
            var goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            var actorComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ActorComponent>();
            var characterControllerComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ShaqCharacterControllerComponent>();
            var mecanimComponents = entityWorld.ComponentsManager.GetComponentsMapByType<MecanimComponent>();
            foreach (EntitySL actorSL in actorEntities.entities)
            {
                var position = new Vector3(actorSL.GetParameterValue(typeof(TransformComponent), "x").GetFloat,
                    actorSL.GetParameterValue(typeof(TransformComponent), "y").GetFloat,
                    actorSL.GetParameterValue(typeof(TransformComponent), "z").GetFloat);

                // Both conditions must hold to skip. An actor with no zoneName is placed even
                // behind the player.
                if (position.x < minX && !string.IsNullOrEmpty(actorSL.GetParameterValue(typeof(ActorComponent), "zoneName").GetString))
                {
                    continue;
                }

                // Takes a free pooled entity by template name from the actor pool built earlier.
                // If none is free, an error is logged and the actor is skipped.
                int actorIndex = entityWorld.EntityPool.GetFreeEntity(actorSL.name);


                if (actorIndex < 0)
                {
                    Debug.LogError("Not exist in pool: " + actorSL.name);
                    continue;
                }

                var actorGo = goComponents[actorIndex];

                bool isHide = actorSL.GetParameterValue(typeof(ActorComponent), "hide").GetBool;
                // AutoActivate is set before ActivateEntity, so hidden actors start with it off.
                actorGo.AutoActivate = !isHide;
                entityWorld.ActivateEntity(actorIndex);

                // Needs the "enemy" key added during StartLoadingLevel.
                Instance.Groups["enemy"].Add(actorIndex);
                var actor = actorComponents[actorIndex];
                actor.IsWaveEnemy = false;
                actor.zoneName = actorSL.GetParameterValue(typeof(ActorComponent), "zoneName").GetString;
                actor.lookupName = actorSL.GetParameterValue(typeof(ActorComponent), "lookupName").GetString;
                actor.lookupGroup = actorSL.GetParameterValue(typeof(ActorComponent), "lookupGroup").GetString;
                // Infinity is set here for every placed actor, which is not a wave enemy.
                actor.ChangeLayerZ = Single.PositiveInfinity;
                actorComponents.SetElement(actorIndex, actor);

                // Registers the actor by lookupName for GetIndex lookups.
                if (!String.IsNullOrEmpty(actorComponents[actorIndex].lookupName))
                {
                    entityWorld.SetIndex(actorComponents[actorIndex].lookupName, actorIndex);
                }

                // The saved position is dropped to the ground for this actor before the GameObject
                // is moved.
                position = PhysicsUtils.GetGroundPosition(actorIndex, position);
                actorGo.transform.position = position;
                goComponents.SetElement(actorIndex, actorGo);

                var actorMecanim = mecanimComponents[actorIndex];
                var actorComponent = actorSL.GetComponentByType(typeof (ActorComponent));
                // The armed state defaults to 0 when the template has no "armed" param and is
                // mirrored into the Animator's "Armed" integer.
                actorMecanim.armedState = actorComponent.HasParam("armed")
                    ? actorComponent.GetParamWithName("armed").GetInt
                    : 0;
                actorMecanim.SetInteger("Armed", actorMecanim.armedState);
                // Each actor gets a random UpdateTime between 0 and 1.
                actorMecanim.UpdateTime = UnityEngine.Random.value;
                mecanimComponents.SetElement(actorIndex, actorMecanim);

                if (actorComponent.HasParam("randomGroup"))
                {
                    var rndAnim = actorGo.gameObject.GetComponent<RndAnim>();
                    if (null != rndAnim)
                    {
                        // randomGroup picks an entry of the RndAnim ranges, whose min and max are
                        // copied onto the component. Actors without RndAnim are skipped.
                        var range = rndAnim.ranges[actorComponent.GetParamWithName("randomGroup").GetInt];
                        rndAnim.minValue = range.min;
                        rndAnim.maxValue = range.max;
                    }
                }

                var characterController = characterControllerComponents[actorIndex];
                // Faces right only when the template has lookAtRight set to true; otherwise the
                // flag is false.
                characterController.LookAtRight = actorComponent.HasParam("lookAtRight") && actorComponent.GetParamWithName("lookAtRight").GetBool;
                characterControllerComponents.SetElement(actorIndex, characterController);

                // Actors start on the inactive-enemies layer.
                goComponents[actorIndex].gameObject.layer = SFConstants.LAYER_ENEMIES_INACTIVE;

                yield return null;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns the last LevelManager to run Start.
        /// </summary>
        public static LevelManager Instance
        {
            get { return _instance; }
        }
        /// <summary>
        /// Set once the scene has loaded. Both unload paths return at once while it is null or
        /// empty.
        /// </summary>
        public string CurrentLevelLoaded { get; protected set; }

        /// <summary>
        /// Not null only while the scene loads asynchronously, and LoadLevel refuses to start while
        /// it is set.
        /// </summary>
        public AsyncOperation AsyncOperation { get; protected set; }

        public int CurrentLevelIndex { get; protected set; }
        public int CurrentCheckpointIndex { get; set; }
        public string LastCheckPoint { get; set; }
        /// <summary>
        /// True from the start of a load until actor placement ends, and through each unload.
        /// </summary>
        public bool IsLoading { get; private set; }
        public bool IsUnloading { get; private set; }

        /// <summary>
        /// No-op defaults let both events be invoked with no subscribers.
        /// </summary>
        public Action<string> OnChangeLevel = (s) => { };
        public Action OnUnloadLevel = () => { };

        /// <summary>
        /// Wave, actor and projectile entity sets from the last load; WavesSl is set to null on
        /// unload.
        /// </summary>
        public EntitiesSL WavesSl { get; set; }
        public EntitiesSL ActorsSl { get; set; }
        public EntitiesSL ProjectilesSl { get; set; }
        public Dictionary<string, CheckPoint> CheckPoints { get; private set; }
        /// <summary>
        /// Created in Start and cleared on unload.
        /// </summary>
        public MaskMapping MaskMapping { get; private set; }
        /// <summary>
        /// Suppresses the intro movie for one load; StartLoadingLevel resets it to false.
        /// </summary>
        public bool Restarted { get; set; }
        #endregion

        /// <summary>
        /// Returns false while a load or unload is running, or when a checkpoint start targets a
        /// locked chapter; zone starts skip the lock check. Otherwise it stores the level index,
        /// resolves the checkpoint name, and starts the loading coroutine.
        /// </summary>
        public bool LoadLevel(int levelIndex, int chapterIndex=0, int zoneIndex=-1)
        {
            if (AsyncOperation != null || IsLoading)
            {
                return false;
            }

            if (zoneIndex < 0 && !ShaqFuGame.Instance.Profile.IsChapterUnlocked(levelIndex, chapterIndex))
            {
                Debug.Log(String.Format("{0}-{1} is locked",  levelIndex, chapterIndex));
                return false;
            }

            // Must be set before UnlockChapter below, which unlocks under CurrentLevelIndex.
            CurrentLevelIndex = levelIndex;

            LevelData levelData = ShaqFuGame.Instance.LevelDatas[levelIndex];

            // Indexes both arrays directly, so an out-of-range level or chapter throws. An empty
            // checkpoint name falls back to the config's "defaultCheckPoint".
            string checkpointName = ShaqFuGame.Instance.LevelDatas[levelIndex].chapters[chapterIndex].CheckPointName;

            if (string.IsNullOrEmpty(checkpointName))
            {
				checkpointName = ShaqFuGame.Instance.GetStringFromConfig("defaultCheckPoint");
            }

            if (zoneIndex < 0)
            {
                UnlockChapter(chapterIndex);
            }

			levelLoader = StartCoroutine(StartLoadingLevel(levelData, checkpointName, zoneIndex));

            return true;
        }

        /// <summary>
        /// Respawns at a checkpoint without reloading the scene. A null or empty name falls back to
        /// LastCheckPoint, and if that is null too, "CheckPoint01" is used.
        /// </summary>
        public void LoadCheckpoint(string checkPointName = null)
        {
            if (string.IsNullOrEmpty(checkPointName))
            {
                checkPointName = LastCheckPoint;
            }

            GameMode sessionGm = (GameMode)Game.Instance.Modes.GetState("SessionGameMode");
            EntityWorld entityWorld = sessionGm.EntityWorld;
            // Entities with a PauseComponent are deactivated with the extra flag set to true.
            foreach (var index in entityWorld.ActiveEntities)
            {
                if (entityWorld.EntityHasComponent(index, typeof(PauseComponent)))
                {
                    entityWorld.DeactivateEntity(index, true);
                }
            }
            // Scans every index in the entity bitmask and removes each entity that has a
            // WaveComponent, so waves in progress are gone.
            for (var i = 0; i < entityWorld.EntitiesBitMask.Count; i++)
            {
                if (entityWorld.EntityHasComponent(i, typeof(WaveComponent)))
                {
                    entityWorld.RemoveEntity(i);
                }
            }
            var playerIndex = entityWorld.PlayerIndex;
            // The player is reactivated, moved to the grounded checkpoint position, and the
            // camera's left bound is reset before it moves to the player.
            entityWorld.ActivateEntity(playerIndex);

	        var transformComponents = sessionGm.EntityWorld.ComponentsManager.GetComponentsMapByType<TransformComponent>();
	        var playerTransformComponent = transformComponents[playerIndex];
			playerTransformComponent.SetPosition(PhysicsUtils.GetGroundPosition(playerIndex, CheckPoints[checkPointName ?? "CheckPoint01"].position));
            SessionCameraManager cameraManager = ShaqFuGame.Instance.SessionCamera;
			cameraManager.LeftBound = CheckPoints [checkPointName ?? "CheckPoint01"].position.x;
            cameraManager.MoveToPlayer();

			// Reactivates the last zone before the zone and slot state are cleared, so that zone
			// can be played again.
			entityWorld.ActivateEntity(ZoneManager.Instance.LastZoneId);
			ZoneManager.Instance.FullClear();
			SlotManager.Instance.Clear();

            // Resumes play straight away; this method yields nothing.
            Game.Instance.CurrentGameState.SetPlayState(PlayStateTypes.PLAY);
        }

        // Synchronious call, doesn't run coroutines
        public void UnloadSyncroXbox()
        {
            // Does nothing when no level is loaded.
            if (string.IsNullOrEmpty(CurrentLevelLoaded))
                return;

            // No loading screen is shown on this path, and no progress is reported.
            PrepareLevelUnload(false);

            GameMode sessionGm = (GameMode)Game.Instance.Modes.GetState("SessionGameMode");

            // Steps the world clear to its end within this call instead of over frames.
            IEnumerator clearWorld = sessionGm.EntityWorld.ClearWorld();
            while (clearWorld.MoveNext())
            {
            }

            FinishLevelUnloading(sessionGm);

            DoAfterUnload();
        }

        /// <summary>
        /// Coroutine version of the unload. It shows the loading screen at 0.33 and then 0.66 of
        /// the unload range, and clears the world over frames.
        /// </summary>
        public IEnumerator UnloadLevel()
        {
            if (string.IsNullOrEmpty(CurrentLevelLoaded))
                yield break;

            PrepareLevelUnload(true);

            GameMode sessionGm = (GameMode)Game.Instance.Modes.GetState("SessionGameMode");
            // The entity world clear runs as a nested coroutine, and this method waits until it
            // ends.
            yield return StartCoroutine(sessionGm.EntityWorld.ClearWorld());
            SetLoadProgress(false, 0.66f);

            FinishLevelUnloading(sessionGm);

            yield return null;
            DoAfterUnload();
        }

        /// <summary>
        /// Shared first step of both unloads. It stops any running load, marks both IsUnloading and
        /// IsLoading so LoadLevel refuses, captures the menu mode, and drops level data, groups,
        /// masks and audio.
        /// </summary>
        void PrepareLevelUnload(bool withLoadingScreen)
        {
            IsUnloading = true;
            if (levelLoader != null)
            {
                StopCoroutine(levelLoader);
            }
            // Also blocks LoadLevel until DoAfterUnload sets it back to false.
            IsLoading = true;
            if (withLoadingScreen)
            {
                loadingView.Show(null, true);
                SetLoadProgress(false, 0.33f);
            }
            // Captured here because DoAfterUnload and IsGoingToLoadMenu read it later.
            _menuGameMode = (MenuGameMode)Game.Instance.Modes.GetState("MenuGameMode");

            WavesSl = null;
            builder = null;
            MaskMapping.Clear();

            Groups = new Dictionary<string, List<int>>();
            AudioManager.Instance.Clear();
        }

        /// <summary>
        /// Shared last step of both unloads. It destroys the world container, raises OnUnloadLevel,
        /// loads "EmptyMain" in one step, unloads unused assets, runs a GC collect, and clears
        /// ResourceManager.
        /// </summary>
        void FinishLevelUnloading(GameMode sessionGm)
        {
            sessionGm.EntityWorld.DestroyContainer();
            OnUnloadLevel();

            // Marked before the scene switch, so TitleScreen outlives the "EmptyMain" load.
            DontDestroyOnLoad(TitleScreen.Instance);
            SceneManager.LoadScene("EmptyMain");
            Resources.UnloadUnusedAssets();

            GC.Collect();

            ResourceManager.Instance.Clear();
        }

        /// <summary>
        /// Goes back to the menu, showing the credits once if they are flagged, when no next level
        /// is pending. Otherwise it sets _loadingFromLevel for the following load. In both cases it
        /// ends the unload flags.
        /// </summary>
        void DoAfterUnload()
        {
            // A null DirtyLevelInfo means no level load follows.
            if (_menuGameMode.DirtyLevelInfo == null)
            {
                loadingView.Hide();
                _loadingFromLevel = false;

                MenuGameMode menuGameMode = (MenuGameMode)Game.Instance.Modes.GetState("MenuGameMode");
                if (menuGameMode.ShowCredits)
                {

                    ((MenuHUDManager)menuGameMode.HUDManager).ShowCredits(false);
                    // The flag is cleared so the credits show only once.
                    menuGameMode.ShowCredits = false;

                } else
                {
                    ((MenuHUDManager)menuGameMode.HUDManager).ShowMenuViewController();
                    
                }
                
            }
            else
            {
                _loadingFromLevel = true;
            }
            IsLoading = false;
            IsUnloading = false;
        }
        /// <summary>
        /// Maps a stage value from 0 to 1 onto the shared bar. A level load after an unload uses
        /// 0.3 + 0.7a, so 0.6 gives 0.72; a fresh load shows a as is. An unload heading to the menu
        /// shows a as is; otherwise it uses 0.3a, so 0.66 gives 0.198.
        /// </summary>
        public void SetLoadProgress(bool loadingLevel, float a)
        {
            if (loadingLevel)
            {
                if (_loadingFromLevel)
                {
                    loadingView.SetLoadProgress(0.3f + 0.7f * a);
                } else
                {
                    loadingView.SetLoadProgress(a);
                }
            }
            else
            {
                if (IsGoingToLoadMenu)
                {
                    loadingView.SetLoadProgress(a);
                } else
                {
                    loadingView.SetLoadProgress(0.3f * a);
                }
                
            }
        }

        bool IsGoingToLoadMenu
        {
            // False until an unload has captured the menu mode.
            get { return _menuGameMode != null && _menuGameMode.DirtyLevelInfo == null; }
        }


        //integration with game progression: we need to unlock the new zone when finished

        public void UnlockNextLevel(int points) //is called when you complete previous level
        {
            // Unlocks the next level index and stores points under the current one, then saves
            // both at once.
            ShaqFuGame.Instance.Profile.UnlockLevel(CurrentLevelIndex + 1);
            ShaqFuGame.Instance.Profile.SetPoints(CurrentLevelIndex, points);

            SaveManager.Instance.CurrentSave.Flush();
        }

        public void UpdatePoints(int points)
        {
            // Stores points for the current level and saves them straight away.
            ShaqFuGame.Instance.Profile.SetPoints(CurrentLevelIndex, points);

            SaveManager.Instance.CurrentSave.Flush();
        }

        public void UnlockChapter(int checkPointIndex)
        {
            // Records the chapter as current and unlocks it for CurrentLevelIndex, so that index
            // must already be set.
            CurrentCheckpointIndex = checkPointIndex;
            ShaqFuGame.Instance.Profile.UnlockChapter(CurrentLevelIndex, checkPointIndex);
        }
    }
}
