/*
 * Plays a full-screen movie from inside the app package with timed subtitles, then hands control
 * back through ResumeEvent. LoadAndPlay is a coroutine: it optionally fades a black overlay in,
 * prepares the VideoPlayer, turns off the current game camera, plays until the clip ends or a key
 * is pressed, then restores the camera, optionally fades out and calls OnResumeClick. Subtitle
 * cues come from a table loaded by LoadSubtitlesData and keyed by movie name. When FromWinState is
 * set and the current level is the final one, OnResumeClick also switches from the session HUD to
 * the credits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Model;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

namespace com.lordazo.shaqfu.GUI
{
	public class MovieViewController : BaseViewController
    {
        public event EventHandler<EventArgs> ResumeEvent;

        /// <summary>
        /// Seconds left on the countdown that InputUpdate runs, restarted from ShowTime (5 by
        /// default).
        /// </summary>
        private float _showTime;
        public float ShowTime = 5;
        private Vector3 _mousePos;

        public RawImage MovieImage;
        public VideoPlayer Player;
        public Text Subtitles;

        public bool FromWinState { get; internal set; }

        public IEnumerator LoadAndPlay(string movie, bool fadeOut = false, Action backgroundAction = null)
        {
			SetupPlatform(ShaqFuGame.Instance.currentPlatform, DRAROLOR.RIS.InputManager.Instance.currentInputSource, false);
            Init();

            SetSubtitles(null);
            _showTime = ShowTime;
            
            string path = string.Empty;
            // Builds a jar:file URL to the .mp4 inside the application archive; for movie "intro"
            // it ends in "!/assets/intro.mp4".
            path = "jar:file://" + Application.dataPath + "!/assets/" + movie + ".mp4";
            Player.url = path;
            
            if (fadeOut)
            {
                GetComponent<Image>().color = Color.clear;
                // Fade-in over about one second: Color.black has zero RGB, so scaling it only
                // raises alpha, e.g. 0.25 s in gives timer 0.75 and alpha 0.25.
                float timer = 1;
                do
                {
                    timer -= Time.deltaTime;
                    
                    GetComponent<Image>().color = Color.black * (1-timer);

                    yield return new WaitForEndOfFrame();
                } while (timer > 0);
            }

            // Sets the overlay fully opaque even without a fade, so the screen is covered while
            // backgroundAction runs and the player prepares.
            GetComponent<Image>().color = Color.black;
            
            if (backgroundAction != null)
            {
                backgroundAction();
            }

            Player.Prepare();
            // Playback starts only once preparation has finished; until then the coroutine yields
            // every frame.
            while (!Player.isPrepared)
            {
                yield return null;
            }

            var cameraManager = DRAROLOR.Core.Game.Instance.CurrentGameMode.CameraManager;
            cameraManager.CurrentCamera.enabled = false;


            Player.Play();
            
            // Waits one frame after Play before the movie image is made visible.
            yield return null;
            MovieImage.color = Color.white;

            var time = 0f;
            var nextIndex = 0;
            // Throws KeyNotFoundException if the subtitle table has no entry for this movie name.
            var subtitles = subtitlesDatas[movie];
            while (Player.isPlaying)
            {
                // Any key press, Escape included, stops the clip and ends the loop early.
                if (Input.GetKeyDown(KeyCode.Escape) || Input.anyKeyDown)
                {
                    Player.Stop();
                    break;
                }
                time += Time.deltaTime;

                // Cues are used in list order, at most one per frame, once the elapsed time
                // reaches the cue's Time. The index advances even when the "subtitles" setting is
                // off. A shown line stays until a later cue replaces it.
                if (nextIndex < subtitles.subtitles.Count)
                    if (subtitles.subtitles[nextIndex].Time <= time)
                    {
                        if (DRAROLOR.Core.Game.Instance.CurrentGameSettings.GetParamValue<int>("subtitles") > 0)
                        {
                            SetSubtitles(subtitles.subtitles[nextIndex].Text);
                        }
                        nextIndex++;
                    }

                yield return null;
            }
            
            // Clears the player's target texture to black and then restores the previously active
            // render texture, so the texture no longer holds the last movie frame.
            var rt = RenderTexture.active;
            RenderTexture.active = Player.targetTexture;
            GL.Clear(true,true, Color.black);
            RenderTexture.active = rt;
            
            cameraManager.CurrentCamera.enabled = true;
            MovieImage.color = Color.clear;
            
            if (fadeOut)
            {
                GetComponent<Image>().color = Color.black;
                float timer = 1;
                do
                {
                    timer -= Time.deltaTime;
                    
                    GetComponent<Image>().color = Color.black * timer;

                    yield return new WaitForEndOfFrame();
                } while (timer > 0);
            }
            GetComponent<Image>().color = Color.clear;
            
            // ResumeEvent is raised only after the camera and overlay have been restored.
            OnResumeClick();
        }

        public override void InputUpdate()
        {
            // Only a key press restarts the countdown, because _mousePos is updated just before
            // the comparison.
            _showTime -= Time.deltaTime;
            _mousePos = Input.mousePosition;
            if (Input.anyKeyDown || Input.mousePosition != _mousePos)
            {
                _showTime = ShowTime;
            }
        }

        private bool _inited = false;

        private Dictionary<string, SubtitlesData> subtitlesDatas = null;

        private void Init()
        {
            if (_inited)
                return;
            LoadSubtitlesData();

        }

        private void LoadSubtitlesData()
        {
            // Each call replaces the whole table; Dictionary.Add throws ArgumentException if two
            // entries share a name.
            subtitlesDatas = new Dictionary<string, SubtitlesData>();
            

            var resource = DRAROLOR.RMS.ResourceManager.Instance.LazyLoadResource(new DRAROLOR.RMS.ResourceObject(DRAROLOR.RMS.ResourceTypes.XML, DRAROLOR.RMS.ResourceLocationTypes.Internal, "subtitles.paramobj")) as DRAROLOR.RMS.ResourceObject;
            var paramsObjects = (resource.DeserializedObject as DRAROLOR.CES.Model.ParamObjectsSL);
            foreach (var paramObject in paramsObjects.data)
            {
                var subtitlesData = new SubtitlesData();
                // Fills the SubtitlesData fields from the parameter object; the entry's name
                // becomes the movie key.
                DRAROLOR.CES.Model.ParamObjectSL.SetObjectParameters(typeof(SubtitlesData), subtitlesData, paramObject);
                subtitlesDatas.Add(paramObject.name, subtitlesData);
            }
        }


        public void OnResumeClick()
        {
            InvokeResumeEvent();

            // The credits switch runs once per win, because FromWinState is cleared before the HUD
            // changes.
            if (FromWinState &&
                ShaqFuGame.Instance.LevelDatas[Managers.LevelManager.Instance.CurrentLevelIndex].isFinalLevel)
            {
                UnityEngine.Input.ResetInputAxes();

                FromWinState = false;

                ShaqFuGame.Instance.SessionHud.HideAllViewControllers();
                ShaqFuGame.Instance.MenuHud.ShowCredits(true);
            }
        }

        protected virtual void InvokeResumeEvent()
        {
            // Copies the delegate to a local first, so an unsubscribe between the null check and
            // the call cannot null it.
            var handler = this.ResumeEvent;
            if(null != handler) handler(this, EventArgs.Empty);
        }

        private void SetSubtitles(string text)
        {
            // Shows or hides the subtitle panel, the text's parent object, based on whether there
            // is text. Null or empty text hides the panel and leaves the old text in place.
            Subtitles.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(text));
            if (!string.IsNullOrEmpty(text))
            {
                Subtitles.text = Localization.Substitute(text);
            }
        }
    }
}
