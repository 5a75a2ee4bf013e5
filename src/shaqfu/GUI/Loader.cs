/*
 * Runs the loading scene as one coroutine driven by the splash Animator. It waits for the intro
 * animation, and on Android waits for the main expansion file to appear and loads it. It then
 * enables ShaqFuGame, fills the "continue" prompt, prepares audio, and waits for a key press.
 * After the final animation it loads the "Main" scene additively with a progress bar and unloads
 * "Loader". OnEnable and OnDisable keep the prompt in step with input-source changes.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.SceneManagement;
using JsonFx.Json;

using com.lordazo.DRAROLOR.RIS;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace com.lordazo.shaqfu.GUI
{
    /// <summary>
    /// Компонент загрузки игры. Грузит все необходимые стартовые ассеты и переводит игру в состояние главного меню.
    /// </summary>
    public class Loader : MonoBehaviour
    {
        /// <summary>
        /// Greedy first group, so a value splits around its last "&lt;color=…&lt;/color&gt;" run:
        /// "Press &lt;color=red&gt;A&lt;/color&gt; now" gives "Press ",
        /// "&lt;color=red&gt;A&lt;/color&gt;", " now". With no match, all three groups are empty
        /// strings.
        /// </summary>
        public static Regex regex = new Regex(@"(.*)(<color=.*<\/color>)(.*)");
                
        /// <summary>
        /// Each wait below yields at least one frame, so the whole sequence spreads over many
        /// frames and runs once per scene load.
        /// </summary>
        public IEnumerator Start()
        {
            var animator = GetComponent<Animator>();
            
            AnimatorStateInfo info;
            // Yields before the first read, so the Animator has updated at least once; the rest of
            // loading starts at 35% of the intro state.
            do {
                yield return null;
                info = animator.GetCurrentAnimatorStateInfo(0);
            }
            while(info.normalizedTime < 0.35f);
            
            if(GooglePlayDownloader.RunningOnAndroid())
            {
            
            Debug.LogError("GooglePlayDownloader #1");
            string expPath = GooglePlayDownloader.GetExpansionFilePath();
            if (expPath != null)
            {
                Debug.LogError("GooglePlayDownloader #2");
                string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
                string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);
                // A download is requested only when the main file is missing, then the loop below
                // polls every 0.5 s until its path exists.
                if (mainPath == null) {
                    Debug.LogError("Start download");
                    GooglePlayDownloader.FetchOBB();
                }
                Debug.LogError("GooglePlayDownloader #3");

                do {
                    yield return new WaitForSeconds(0.5f);

                    mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
                    Debug.LogError("waiting mainPath " + mainPath);
                } while(mainPath == null);

                Debug.LogError("GooglePlayDownloader #4");
                var uri = "file://" + mainPath;
                
                Debug.LogError("downloading " + uri);
                // Version 0 is passed as the cache version; only the error is logged and loading
                // continues either way.
                WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
                yield return www;
                Debug.LogError("WWW: " + www.error);
            } else {
                Debug.LogError("GooglePlayDownloader #3");
                Debug.LogError("External storage is not available!");
            }
            }
            
            // The game component is enabled first, and a frame passes before OnChangeInputSource
            // reads ShaqFuGame.Instance.
            FindObjectOfType<ShaqFuGame>().enabled = true;
            
            yield return null;
            
            OnChangeInputSource(InputManager.Instance.currentInputSource);
            
            // 1f / 30 is about 0.0333.
            if(AudioManager.Instance != null)
                AudioManager.Instance.Init(1f / 30);
            
            // Exits at once when there is no audio manager, and the Warming call below is then
            // skipped.
            while(AudioManager.Instance != null && !AudioManager.Instance.AllThemesPreloaded ) {
                yield return null;
            }
            
            
            if(AudioManager.Instance != null)
                yield return AudioManager.Instance.Warming();
            
            do {
                yield return null;
                info = animator.GetCurrentAnimatorStateInfo(0);
            }
            while(info.normalizedTime < 1f);
            // Fires once the intro state reaches normalizedTime 1.
            animator.SetTrigger("isLoaded");
            while(true)
            {
                // Checked before yielding, so a key pressed in the same frame counts.
                if(Input.anyKeyDown)
                    break;

                yield return null;
            }

            animator.SetTrigger("Load");

            while(animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
            {
                yield return null;
            }
            
            // Removed before Main loads additively, since Unity expects a single active
            // EventSystem.
            var eventSystem = GameObject.Find("EventSystem");
            Destroy(eventSystem);
            
            var loading = SceneManager.LoadSceneAsync("Main", LoadSceneMode.Additive);
            while(!loading.isDone)
            {
                // LoadSceneAsync progress runs from 0 to 1 and is shown directly as the fill
                // amount.
                Progress.fillAmount = loading.progress;
                yield return null;
            }

            yield return null;

            // Unloading this scene also destroys this component, ending the coroutine.
            SceneManager.UnloadScene("Loader");
        }

        

        /// <summary>
        /// Слежу за сменой способа управления.
        /// </summary>
        public virtual void OnEnable()
        {
            InputManager.Instance.OnChangeInputSource += OnChangeInputSource;
        }

        public virtual void OnDisable()
        {
            InputManager.Instance.OnChangeInputSource -= OnChangeInputSource;
        }

        /// <summary>
        /// Three labels: text before the coloured part, the coloured part (button glyph), and text
        /// after it.
        /// </summary>
        public UnityEngine.UI.Text[] continueText;

        protected virtual void OnChangeInputSource(INPUT_SOURCE source)
        {
            PLATFORM platform = ShaqFuGame.Instance.currentPlatform;

            // A gamepad on PC is shown with Xbox wording and glyphs.
            if(platform == PLATFORM.PC && InputManager.Instance.currentInputSource == INPUT_SOURCE.GAMEPAD)
                platform = PLATFORM.XBOX;

            string value = Localization.GetValue("CONTINUE", platform);

            if(platform == PLATFORM.XBOX)
            {
                // Only console glyph fonts are swapped in, at size 160; on PC with keyboard the
                // label keeps its current font.
                continueText[1].font = Resources.Load<Font>("GUI/Fonts/XboxOneFont");
                continueText[1].fontSize = 160;
                
            }
            else if(platform == PLATFORM.PLAY_STATION)
            {
                continueText[1].font = Resources.Load<Font>("GUI/Fonts/PS4Font");
                continueText[1].fontSize = 160;
            }

            var match = regex.Match(value);
            continueText[0].text = match.Groups[1].ToString();
            continueText[1].text = match.Groups[2].ToString();
            continueText[2].text = match.Groups[3].ToString();
        }
        public UnityEngine.UI.Image Progress;
        bool wasSignedInOnLaunch = true;
    }
}
