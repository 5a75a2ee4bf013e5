// The Player's part: the root objects of each scene that the editor made (the scene files are not written), with the
// components and inspector values the code reads. The objects the game keeps across scenes are marked to persist, as the
// scenes' own persist markers did.
using com.lordazo.DRAROLOR.Utils.Exceptions;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.GUI;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Unity;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;

namespace Player
{
    public static class Scenes
    {
        public static void Build(string sceneName)
        {
            switch (sceneName)
            {
                case "Loader":
                    BuildLoader();
                    break;
                case "Main":
                    Activate(EventSystemRoot());
                    break;
                case "Prologue":
                case "Level1":
                    Activate(Ground(), Wall(4f), Wall(-4f), EventSystemRoot());
                    break;
                case "Level2":
                    Activate(Ground(), Wall(4f), Wall(-4f), EventSystemRoot(), Level2Activators());
                    break;
                default:
                    // "EmptyMain" holds its EventSystem; the rest of it is art, which is missing.
                    Activate(EventSystemRoot());
                    break;
            }
        }

        static GameObject Root(string name, params System.Type[] components)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            foreach (var type in components)
            {
                go.AddComponent(type);
            }
            return go;
        }

        static void Activate(params GameObject[] roots)
        {
            foreach (var root in roots)
            {
                root.SetActive(true);
            }
        }

        static GameObject EventSystemRoot()
        {
            return Root("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
        }

        static void BuildLoader()
        {
            Prefabs.Register();
            var game = Root("Game");
            var shaqFuGame = game.AddComponent<ShaqFuGame>();
            shaqFuGame.enabled = false;
            shaqFuGame.logLevel = LogLevels.None;
            shaqFuGame.DefaultGameMode = "MenuGameMode";
            shaqFuGame.GameModes = new[] { "MenuGameMode", "SessionGameMode" };

            var music = new GameObject("Music");
            music.transform.SetParent(game.transform, false);
            var audioManager = game.AddComponent<AudioManager>();
            audioManager.mixer = new AudioMixer();
            audioManager.musicSource = music.AddComponent<AudioSource>();
            game.AddComponent<LevelManager>();
            game.AddComponent<DestructionManager>().mask = new Material(Shader.Find("Hidden/Mask"));

            var titleScreen = Root("TitleScreen", typeof(TitleScreen));
            shaqFuGame.TitleScreen = titleScreen;

            var camera = CameraRig();

            var gui = GuiBuilder.BuildGuiSystem();

            var loaderGo = new GameObject("Loader", typeof(RectTransform));
            loaderGo.SetActive(false);
            loaderGo.AddComponent<Animator>();
            var loader = loaderGo.AddComponent<Loader>();
            var t = loaderGo.transform;
            loader.continueText = new[] { GuiBuilder.Label(t, "ContinueBefore"), GuiBuilder.Label(t, "ContinueGlyph"), GuiBuilder.Label(t, "ContinueAfter") };
            loader.Progress = GuiBuilder.Panel(t, "Progress");

            Object.DontDestroyOnLoad(game);
            Object.DontDestroyOnLoad(camera);
            Object.DontDestroyOnLoad(gui);
            Object.DontDestroyOnLoad(titleScreen);
            Activate(game, titleScreen, camera, gui, loaderGo, EventSystemRoot());
        }

        /// <summary>
        /// The session camera's rig: the mover (path position, the side colliders that keep fighters in view), the target
        /// mover, and the "Main Camera" itself (its animator weights the target, time scaler, fog). Returns the rig's root.
        /// </summary>
        static GameObject CameraRig()
        {
            var mover = Root("CameraMover");
            var colliders = Child(mover, "Colliders");
            foreach (var side in new[] { "Left", "Right" })
            {
                // A thin wall along the view's edge (the manager turns it to the edge's angle), on the layer that stops only the player.
                var wall = Child(colliders, side);
                wall.layer = LayerMask.NameToLayer("Level");
                wall.AddComponent<BoxCollider>().size = new Vector3(100f, 20f, 0.2f);
            }
            var targetMover = Child(mover, "TargetMover");
            var camera = Child(targetMover, "Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioListener>();
            camera.AddComponent<Animator>();
            camera.AddComponent<TestTimeScaler>();
            camera.AddComponent<UnityStandardAssets.ImageEffects.GlobalFog>();
            return mover;
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>A level's walkable floor, on the layer the ground checks cast against.</summary>
        static GameObject Ground()
        {
            var ground = Root("Ground");
            ground.layer = LayerMask.NameToLayer("Ground");
            var box = ground.AddComponent<BoxCollider>();
            box.center = new Vector3(100f, -0.5f, 0f);
            box.size = new Vector3(400f, 1f, 40f);
            return ground;
        }

        /// <summary>A level's back (z 4) or front (z -4) wall, on the "Level" layer, just past the zones' edges (z 3, -3).</summary>
        static GameObject Wall(float z)
        {
            var wall = Root(z > 0f ? "BackWall" : "FrontWall");
            wall.layer = LayerMask.NameToLayer("Level");
            var box = wall.AddComponent<BoxCollider>();
            box.center = new Vector3(100f, 5f, z);
            box.size = new Vector3(400f, 10f, 1f);
            return wall;
        }

        /// <summary>
        /// Level 2's activators: a laser turret at the third checkpoint's zone (x 106, at the back of the floor), which
        /// the activator manager switches on while the camera is within its gap (8) and off past it.
        /// </summary>
        static GameObject Level2Activators()
        {
            var turret = Root("LaserTurret");
            turret.transform.position = new Vector3(106f, 1f, 3f);
            var interactive = turret.AddComponent<InteractiveObject>();
            interactive.EntityType = "interactive";
            interactive.EntityName = "LaserTurret";
            interactive.IsActivator = true;
            interactive.PoolCount = 1;
            interactive.CustomActivatorGap = 8f;
            return turret;
        }
    }
}
