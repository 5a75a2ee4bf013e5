// The Player's part: the root objects of each scene that the editor made (the scene files are not written), with the
// components and inspector values the code reads. The objects the game keeps across scenes are marked to persist, as the
// scenes' own persist markers did.
using com.lordazo.DRAROLOR.Utils.Exceptions;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.GUI;
using com.lordazo.shaqfu.Managers;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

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
                default:
                    // "EmptyMain" and the levels' scenes hold only art here, which is missing.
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

            var titleScreen = new GameObject("TitleScreen");
            titleScreen.transform.SetParent(game.transform, false);
            titleScreen.AddComponent<TitleScreen>();
            shaqFuGame.TitleScreen = titleScreen;

            var camera = Root("Main Camera", typeof(Camera), typeof(AudioListener));
            camera.tag = "MainCamera";

            var gui = GuiBuilder.BuildGuiSystem();

            var loaderGo = new GameObject("Loader", typeof(RectTransform));
            loaderGo.SetActive(false);
            loaderGo.AddComponent<Animator>();
            var loader = loaderGo.AddComponent<Loader>();
            loader.continueText = new[] { Label(loaderGo, "ContinueBefore"), Label(loaderGo, "ContinueGlyph"), Label(loaderGo, "ContinueAfter") };
            var progress = new GameObject("Progress", typeof(RectTransform));
            progress.transform.SetParent(loaderGo.transform, false);
            loader.Progress = progress.AddComponent<Image>();

            Object.DontDestroyOnLoad(game);
            Object.DontDestroyOnLoad(camera);
            Object.DontDestroyOnLoad(gui);
            Activate(game, camera, gui, loaderGo, EventSystemRoot());
        }

        static Text Label(GameObject parent, string name)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<Text>();
        }
    }
}
