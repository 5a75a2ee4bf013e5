/*
 * Drives the in-level HUD. It finds the session's view controllers under the object tagged
 * GUISystem and switches which one is shown: game HUD, pause, settings, win, lose, movie, dialogue
 * or cutscene. It also pushes gameplay values into the mobile control overlay, mostly as Animator
 * floats, bools and triggers. Init must run first, because it fills the controller fields and
 * mobileControl that most other methods dereference; Reset then loads hint and arrow timings from
 * config. Each frame, Update sets avatar flags, counts down the points alert, cycles the guidance
 * arrow, drains the hint queue and polls Escape or Start for pausing. Pause saves the play state
 * in wasPlayState and Resume restores it, so the two must be paired.
 */
using System;
using System.Collections.Generic;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.GUI.Events;
using com.lordazo.shaqfu.GUI;
using com.lordazo.shaqfu.GUI.Wrappers;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Model;
using com.lordazo.shaqfu.Utils;
using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.RIS;
using UnityEngine.UI;
using UnityEngine;

namespace com.lordazo.shaqfu.Core
{
    public class SessionHUDManager : UIHudManager
    {
        public const int TOTAL_ENERGY_AMOUNT = 10;

        /// <summary>
        /// Guards ShowPauseView and HidePauseView against repeat calls and makes TryPause return
        /// early. ShowMovieHUD also sets it, so a playing movie blocks the pause menu until
        /// HidePauseView or Deactivate clears it.
        /// </summary>
        public bool IsPauseViewScreen { get; protected set; }
        public float AlertTime { get; protected set; }
		/// <summary>
		/// Countdown in seconds read by Update: when it crosses zero it is pinned to 0, both hit
		/// alerts are hidden and the points counter's Animator receives its Gain trigger.
		/// </summary>
		public float PointsTime { get; protected set; }

        /// <summary>
        /// Built in Init from the session view's special-move object; Reset and Deactivate clear
        /// it.
        /// </summary>
        public SpecialMoveUIProxy SpecialMoveUiProxy { get; private set; }

        public int EnemyHpIndex { get; set; }
        /// <summary>
        /// Compared in Update against 1 and 2 to set the Shaqtus and Diesel Animator bools; any
        /// other value clears both. Deactivate sets it, IconAlertIndex and BossIndex back to 0.
        /// </summary>
        public float AvatarIndex { get; set; }
        public float IconAlertIndex { get; set; }
        public float BossIndex { get; set; }

        private SessionViewController sessionViewController;
        private PauseViewController pauseViewController;
        private LoadingViewController loadingViewController;
        private WinViewController winViewController;
        private LoseViewController loseViewController;
        private MovieViewController movieViewController;
	    private DialogueViewController dialogueViewController;
        private CutsceneViewController cutsceneViewController;
        private SettingsViewController settingsViewController;
        private KeyboardViewController keyboardViewController;
        private GamepadViewController gamepadViewController;
        private ConfirmViewController confirmViewController;
        /// <summary>
        /// Both of these are ConfirmViewController instances, taken by position in
        /// FindViewControllers: entries 2 and 3 of that type under the GUI root.
        /// </summary>
        private ConfirmViewController rateViewController;
        private ConfirmViewController unlockViewController;

        /// <summary>
        /// Counts down while no zone is active; a negative value means the arrow is due. Below
        /// minus _arrowActiveTime it is reloaded with _arrowInactiveTime. With delay 2, active 3
        /// and inactive 4, the arrow stays hidden 2 s after a zone ends, then is shown 3 s, hidden
        /// 4 s, shown 3 s, and so on.
        /// </summary>
        private float arrowTimer = 0.0f;
        private MobileControl mobileControl;
        private Animator mobileControlAnimator;

        /// <summary>
        /// These three timings are read from config in Reset and stay 0 until it runs.
        /// </summary>
        private float _arrowAfterZoneDelay;
        private float _arrowActiveTime;
        private float _arrowInactiveTime;

        /// <summary>
        /// Starts at -1 so the first positive value always differs and is written.
        /// </summary>
        private int _kickCount = -1;
        /// <summary>
        /// Starts at -1 so the first ShowPoints call writes the text even for 0.
        /// </summary>
        private int _pointsValue = -1;
        /// <summary>
        /// Minimum seconds a dequeued hint stays before the next one replaces it; Reset overwrites
        /// the default of 2 from config.
        /// </summary>
        private float _hintMinTime = 2.0f;

        /// <summary>
        /// Hint keys in arrival order, drained by UpdateHints; the {REMOVE_HINT} entry hides the
        /// panel instead of showing text.
        /// </summary>
        private Queue<string> _hintQueue = new Queue<string>();
        private string _currentHint = string.Empty;

        public SessionHUDManager(GameMode pGameMode): base(pGameMode) {}

        /// <summary>
        /// Needs Init to have run, since sessionViewController is only set in FindViewControllers.
        /// </summary>
        public Animator GetHudAnimator()
        {
            return sessionViewController.HudAnimator;
        }

        /// <summary>
        /// Raised by InvokeResumeEvent just before the saved play state is restored.
        /// </summary>
        public event EventHandler<EventArgs> ResumeEvent;

        public override void Init()
        {
            // base.Init must come first; FindViewControllers must precede the lines below, which
            // read sessionViewController.
            base.Init();
            FindViewControllers();
            // The subtitles setting calls OnSubtitlesSettingsChange so the subtitle bool follows
            // the option while a line is showing.
            Game.Instance.CurrentGameSettings.AddParamDelegate("subtitles", OnSubtitlesSettingsChange);
            SpecialMoveUiProxy = new SpecialMoveUIProxy(sessionViewController.specialMoveGameObject);

            // The third HUD canvas carries the MobileControl. Its Animator receives every bar,
            // counter and avatar parameter set below.
            mobileControl = sessionViewController.HudCanvases[2].GetComponent<MobileControl>();
            mobileControlAnimator = mobileControl.GetComponent<Animator>();
        }

        public void Reset()
        {
            // Clears the low-health animation flags so a restarted session does not start
            // flashing.
            GetHudAnimator().SetBool("LowHP", false);
            GetHudAnimator().SetBool("VeryLowHP", false);
            // ShowDialogue clears the subtitle text and its bool at once. The hint panels
            // themselves are hidden directly further down, after the queue is emptied.
            ShowHint ("{REMOVE_HINT}");
            ShowDialogue("{REMOVE_HINT}");

            SpecialMoveUiProxy.Clear();
            _hintQueue.Clear();
            _currentHint = string.Empty;
            // Config values are loaded here rather than in Init, so each Reset picks up the
            // current settings.
            _hintMinTime = ShaqFuGame.Instance.GetConfigFloat ("hintMinTime");
            _arrowAfterZoneDelay = ShaqFuGame.Instance.GetConfigFloat ("arrowAfterZoneDelay");
            _arrowActiveTime = ShaqFuGame.Instance.GetConfigFloat ("arrowActiveTime");
            _arrowInactiveTime = ShaqFuGame.Instance.GetConfigFloat ("arrowInactiveTime");

            sessionViewController.hintTexts[0].transform.parent.gameObject.SetActive(false);
            cutsceneViewController.hintText.transform.parent.gameObject.SetActive(false);

            mobileControl.Reset();
        }

        /// <summary>
        /// Only swaps views; the play state is not touched here. TryPause calls Pause before this,
        /// so the state saved is the one from before pausing.
        /// </summary>
        public void ShowPauseView()
        {
            if(IsPauseViewScreen)
                return;
            IsPauseViewScreen = true;
            sessionViewController.Hide();
            settingsViewController.Hide();
            pauseViewController.Show();
        }

        /// <summary>
        /// Swaps pause for settings while IsPauseViewScreen stays true, so TryPause remains
        /// blocked.
        /// </summary>
        public void ShowSettingsView()
        {
            pauseViewController.Hide();
            settingsViewController.Show();
        }

        /// <summary>
        /// Also hides the movie and dialogue views, because ShowMovieHUD sets IsPauseViewScreen and
        /// movie resume is routed through the same handler. The play state is restored separately
        /// by InvokeResumeEvent.
        /// </summary>
        public void HidePauseView()
        {
            if(!IsPauseViewScreen)
                return;
            IsPauseViewScreen = false;
            pauseViewController.Hide();
            movieViewController.Hide();
            dialogueViewController.Hide();
            sessionViewController.Show();
            // Reapplies the current main theme so music returns after a movie or dialogue
            // snapshot.
            AudioManager.Instance.SetMainTheme(AudioManager.Instance.CurrentMainTheme);
        }

        public void LoseLevel()
        {
            HideAllViewControllers();
            loseViewController.Show();
        }

        /// <summary>
        /// The RateUs setting selects the prompt. 0 always shows it, 1 shows it with a 30% chance
        /// per win, and any other value, such as 2, never does.
        /// </summary>
        public void WinLevel(BattleStatsComponent statsComponent, bool noFadeOut = false)
        {
            HideAllViewControllers();
            winViewController.BindData(statsComponent);
            winViewController.Show();

			if(Game.Instance.CurrentGameSettings.GetParamValue<int>("RateUs") == 0 ||
			   (Game.Instance.CurrentGameSettings.GetParamValue<int>("RateUs") == 1 && UnityEngine.Random.value < 0.3f))
			{
				// Marks the prompt as seen once before it opens. Any positive answer then sets 2,
				// which stops further prompts, and answer 1 also opens a store page through
				// Application.OpenURL.
				Game.Instance.CurrentGameSettings.OnParamChange("RateUs", "1", false);
				rateViewController.Show("RATE US", "Sind Sie sicher, dass Sie Spiel beenden wollen?", (result) =>
				{
					if(result > 0)
					{
						Game.Instance.CurrentGameSettings.OnParamChange("RateUs", "2", false);
					}
					if(result == 1)
					{
						Application.OpenURL("http://play.google.com/store/apps/details?id=com.telratro.shaqfu");
					}
				});
			}

            int number = LevelManager.Instance.CurrentLevelIndex + 1;
        }

        /// <summary>
        /// Handles winViewController.UnlockEvent.
        /// </summary>
        private void OnShowUnlockPopup(object sender, EventArgs eventArgs)
		{
            ShowUnlockPopup();
		}

        private void ShowUnlockPopup()
        {
            // Only a positive answer continues the win screen's flow through OnContinueClick; a
            // negative one leaves the win view as it is.
            unlockViewController.Show(string.Empty, "$$$$$", (result) =>
            {
                if(result) {
                    winViewController.OnContinueClick();
                }
            });
        }

        /// <summary>
        /// Every 500 energy is one super-attack charge. For 1250 the count is 2 and the float is
        /// 1250/500 % 1 = 0.5. At full energy the float is pinned to 1, so a maximum of 1000 shows
        /// full rather than 0. The button also stays disabled while LockSuperButton is set.
        /// </summary>
        public void UpdateEnergyBar(float currentEnergy, float maxEnergy, int countEnergy)
        {
            int count = Mathf.FloorToInt(currentEnergy / 500);
            mobileControl.SuperAttackCount.text = count.ToString();
            mobileControl.SuperAttackButton.interactable = !LockSuperButton && count > 0;
            mobileControlAnimator.SetFloat("SuperAttckFloat", currentEnergy == maxEnergy ? 1f : currentEnergy / 500 % 1);
        }

        /// <summary>
        /// Compares the new ratio with the Animator's current ShaqFloat. Changes under 0.001 are
        /// ignored, so repeated calls do not retrigger anything. A drop, such as 0.8 to 0.6, fires
        /// ShaqHit, while a rise only updates the float.
        /// </summary>
        public void UpdateHealthBar(float currentHealth, float maxHealth)
        {
            float health = currentHealth / maxHealth;
            float delta = mobileControlAnimator.GetFloat("ShaqFloat") - health;
            if(Math.Abs(delta) < 0.001)
            {
                return;
            }
            if(delta > 0)
            {
                mobileControlAnimator.SetTrigger("ShaqHit");
            }
            mobileControlAnimator.SetFloat("ShaqFloat", health);
        }

        /// <summary>
        /// Called with its defaults, as Deactivate does, it hides the boss bar. The name is only
        /// localized and written while the bar is shown.
        /// </summary>
        public void UpdateBossHealthBar(float currentHealth = 0.0f, float maxHealth = 0.0f, string name = null)
        {
            mobileControlAnimator.SetBool("Boss", maxHealth > 0);
            if(maxHealth > 0)
            {
                mobileControlAnimator.SetFloat("BossFloat", currentHealth / maxHealth);
                mobileControl.BossName.text = Localization.Substitute(name);
            }
        }

        /// <summary>
        /// Same pattern as the boss bar: a positive maximum shows the enemy bar and sets its ratio,
        /// while zero hides it.
        /// </summary>
        public void UpdateEnemyHealthBar(int entityId, float currentHealth = 0.0f, float maxHealth = 0.0f)
        {
            mobileControlAnimator.SetBool("Enemy", maxHealth > 0);
            if(maxHealth > 0)
            {
                mobileControlAnimator.SetFloat("EnemyFloat", currentHealth / maxHealth);
            }
        }
        
        /// <summary>
        /// Expects 0 to 100, with each 50 counted as one dash charge. 75 gives count 1 and float
        /// 0.5; 100 gives count 2 and float pinned to 1.
        /// </summary>
        public void UpdateDashBar(int percent)
        {
            int count = Mathf.FloorToInt(percent / 50.0f);
            mobileControl.DashCount.text = count.ToString();
            mobileControl.DashButton.interactable = !LockDashButton && count > 0;
            mobileControlAnimator.SetFloat("DashFloat", percent == 100 ? 1f : percent / 50.0f % 1);
        }

        protected void SetHpTriggers(float percent, float newPercent, string triggerDamage, string triggerHeal = null)
        {
        }

        /// <summary>
        /// Dash stays usable while any energy remains. The power-attack button follows only its
        /// lock flag.
        /// </summary>
        public void UpdateDieselEnergyBar(float currentValue, float maxValue)
        {
            mobileControlAnimator.SetFloat("DieselFloat", currentValue / maxValue);
            mobileControl.DashButton.interactable = !LockDashButton && currentValue > 0;
            mobileControl.PowerAttackButton.interactable = !LockPowerAttackButton;
        }

        /// <summary>
        /// Sets the fill as a ratio and blends the colour in two halves: up to 0.5 from empty to
        /// half, above 0.5 from half to full. For example, 0.75 gives t 0.5 between half and full,
        /// and 0.25 gives t 0.5 between empty and half. When maxValue is 0 or less, the fill is
        /// left unchanged and the parent is hidden.
        /// </summary>
        static private void UpdateCommonBar(Image slider, float currentValue, float maxValue, Color fullColor, Color halfColor, Color emptyColor)
        {
            if (maxValue > 0)
            {
                slider.fillAmount = currentValue / maxValue;
                if (slider.fillAmount > 0.5f)
                    slider.color = Color.Lerp(halfColor, fullColor, (slider.fillAmount * 2f) - 1f);
                else
                    slider.color = Color.Lerp(emptyColor, halfColor, (slider.fillAmount * 2f));
            }

            // The XOR is true only when the parent's active state disagrees with maxValue > 0, so
            // SetActive runs just on a change.
            if (slider.transform.parent.gameObject.activeSelf ^ maxValue > 0)
                slider.transform.parent.gameObject.SetActive(maxValue > 0);
        }

        public void ShowAlert(float time)
        {
        }

        /// <summary>
        /// Makes alerts exclusive across both the session and cutscene lists: the alert whose key
        /// matches is activated and every non-matching one is hidden. A key that matches nothing
        /// hides them all, while null or empty returns without changing anything.
        /// </summary>
        public void ShowAlert(string key)
        {
            if (string.IsNullOrEmpty (key))
				return;

            GameObject alertObject = null;
            foreach (SessionViewController.AlertItem alert in sessionViewController.alerts)
            {
                if (alert.Key != key)
				{
                    alert.Value.SetActive(false);
                }
                else
				{
                    alertObject = alert.Value;
                }
            }

            if (null != alertObject)
            {
                alertObject.SetActive(true);
            }

            alertObject = null;
            // The same pass over the cutscene view keeps both sets of alerts in agreement when the
            // HUD switches.
            foreach (SessionViewController.AlertItem alert in cutsceneViewController.alerts)
            {
                if (alert.Key != key)
                {
                    alert.Value.SetActive(false);
                }
                else
                {
                    alertObject = alert.Value;
                }
            }

            if (null != alertObject)
            {
                alertObject.SetActive(true);
            }
        }

        /// <summary>
        /// Ignores zero, negative and repeated values. Each new count turns HitCount on, and
        /// ShowIncreasePointsXP turns it off again.
        /// </summary>
        public void ShowKickCount(int value)
        {
            if(value > 0 && _kickCount != value)
            {
                _kickCount = value;
                mobileControl.KickCount.text = value.ToString();
                mobileControlAnimator.SetBool("HitCount", true);
            }
        }

		public void ShowPoints(int value)
		{
            if (_pointsValue != value)
            {
                // The format pads to five digits, so 42 shows as 00042.
                mobileControl.ScoreCount.text = value.ToString("00000");
                _pointsValue = value;
            }
		}

        public void ShowIncreasePointsXP(int kickCount, int xpPoints, float time)
        {
            // Non-positive XP returns before the sound plays or the counters change.
            if (xpPoints <= 0)
                return;
            AudioManager.Instance.PlaySound("UIBonusPoints", sessionViewController.transform.position);
            mobileControlAnimator.SetBool("HitCount", false);
            mobileControl.KickCount.text = kickCount.ToString();
            mobileControl.PointsCount.text = xpPoints.ToString();
        }

        /// <summary>
        /// Each dictionary entry maps an entity index to a world position and a show flag. A
        /// container is fetched per index, switched on with the ContextAttack action the first
        /// time, and given the Show bool and a screen position. The context button is enabled when
        /// the caller passes specialMove or any entry is shown. Containers whose index is absent
        /// from the dictionary are then hidden, and the fast-attack marker follows
        /// contextActionPosition.
        /// </summary>
        public void UpdateContextAction(Dictionary<int, KeyValuePair<Vector3, bool>> contextActions,
            Vector3? contextActionPosition = null, bool specialMove = false)
		{
			foreach (KeyValuePair<int, KeyValuePair<Vector3, bool>> contextAction in contextActions)
			{
				int entityIndex = contextAction.Key;
                Vector3 position = contextAction.Value.Key;
                bool show = contextAction.Value.Value;

                ContextActionContainer container = sessionViewController.GetContextActionContainer(entityIndex);
                if (!container.gameObject.activeSelf)
                {
                    container.gameObject.SetActive(true);
                    container.SetAction("ContextAttack");
                }
                var animator = container.GetComponent<Animator>();
                animator.SetBool("Show", show);
                specialMove |= show;

                container.EntityIndex = entityIndex;
                // Viewport coordinates from 0 to 1 are scaled to a 1920 by 1080 space, so (0.5,
                // 0.25) becomes (960, 270). The depth component is dropped by the conversion to
                // Vector2.
                container.RectTransform.anchoredPosition = Vector2.Scale(Camera.main.WorldToViewportPoint(position), new Vector2(1920.0f, 1080.0f));
			}
            // Looked up once from the mobile control and cached in contextButton.
            if (null == contextButton)
                contextButton = sessionViewController.HudCanvases[2].GetComponent<MobileControl>().ContextButton.GetComponent<Button>();
            contextButton.interactable = specialMove;

            // Hides every active container whose EntityIndex is no longer in the dictionary, so
            // markers of entities that left are cleared.
            for (int i = 0; i < sessionViewController.contextActionContainers.Count; i++)
			{
			    ContextActionContainer container = sessionViewController.contextActionContainers[i];
			    if (!contextActions.ContainsKey(container.EntityIndex) && container.gameObject.activeSelf)
                    container.gameObject.SetActive(false);
			}

		    // The XOR acts only when the marker's visibility has to change. The Attack action and
		    // Show bool are set on the transition to visible.
		    if (sessionViewController.contextActionFastAttack.activeSelf ^ contextActionPosition.HasValue)
		    {
                sessionViewController.contextActionFastAttack.SetActive(contextActionPosition.HasValue);
                if (contextActionPosition.HasValue)
                {
                    sessionViewController.contextActionFastAttack.GetComponent<ContextActionContainer>().SetAction("Attack");
                    Animator animator = sessionViewController.contextActionFastAttack.GetComponent<Animator>();
                    animator.SetBool("Show", true);
                }
		    }
		    // While a position is given, the on trigger fires and the marker moves every call,
		    // using the same 1920 by 1080 scaling.
		    if (contextActionPosition.HasValue)
		    {
                sessionViewController.contextActionFastAttack.GetComponent<Animator>().SetTrigger("on");
		        sessionViewController.contextActionFastAttack.GetComponent<RectTransform>().anchoredPosition =
		            Vector2.Scale(Camera.main.WorldToViewportPoint(contextActionPosition.Value), new Vector2(1920.0f, 1080.0f));
            }
		}

	    /// <summary>
	    /// Same flow as UpdateContextAction, but every entry is shown, the action is PowerAttack,
	    /// and no button is touched. Containers for indexes missing from the dictionary are hidden.
	    /// </summary>
	    public void UpdateContextPower(Dictionary<int, Vector3> contextPowers)
	    {
	        foreach (KeyValuePair<int, Vector3> contextPower in contextPowers)
	        {
	            int entityIndex = contextPower.Key;
	            Vector3 position = contextPower.Value;

	            ContextActionContainer container = sessionViewController.GetContextPowerContainer(entityIndex);
	            if (!container.gameObject.activeSelf)
	            {
	                container.gameObject.SetActive(true);
	                container.SetAction("PowerAttack");
	            }
	            var animator = container.GetComponent<Animator>();
	            animator.SetBool("Show", true);

	            container.EntityIndex = entityIndex;
	            container.RectTransform.anchoredPosition = Vector2.Scale(Camera.main.WorldToViewportPoint(position), new Vector2(1920.0f, 1080.0f));
	        }

	        for (int i = 0; i < sessionViewController.contextPowerContainers.Count; i++)
	        {
	            ContextActionContainer container = sessionViewController.contextPowerContainers[i];
	            if (!contextPowers.ContainsKey(container.EntityIndex) && container.gameObject.activeSelf)
	                container.gameObject.SetActive(false);
	        }
	    }

	    /// <summary>
	    /// Slot 0 is the player's dance view and slot 1 the other one. The object is activated
	    /// before Init, and the slot's points are reset to 0.
	    /// </summary>
	    public void StartDance(IEnumerable<DanceAction> actions, 
            float normalGap, float perfectGap,  float hudSpeed, float visibleTime, bool isPlayer = true)
        {
            var controller = sessionViewController.danceViewControllers[isPlayer ? 0 : 1];
            controller.gameObject.SetActive(true);
            controller.Init(actions, normalGap, perfectGap, hudSpeed, visibleTime);
            SetPoints(0, isPlayer);
        }

        /// <summary>
        /// Deactivate calls this for both slots.
        /// </summary>
        public void EndDance(bool isPlayer = true)
        {
            var controller = sessionViewController.danceViewControllers[isPlayer ? 0 : 1];
            controller.Deactivate();
        }

        public void UpdateDance(float time, bool isPlayer = true)
        {
            var controller = sessionViewController.danceViewControllers[isPlayer ? 0 : 1];
            controller.UpdateState(time);
        }

        public void HitDanceAction(int result, int leftCount, bool isPlayer = true)
        {
            var controller = sessionViewController.danceViewControllers[isPlayer ? 0 : 1];
            controller.HitAction(result, leftCount);
        }

        public void SetPoints(int value, bool isPlayer = true)
        {
            var controller = sessionViewController.danceViewControllers[isPlayer ? 0 : 1];
            // Writes the number followed by the localized points label.
            controller.points.text = value.ToString() + " " + Localization.GetValue("POINTS_BEEBS_TXT");
        }

        public void ShowGameHUD()
        {
            HideAllViewControllers();
            sessionViewController.Show();
        }

        /// <summary>
        /// Hides every registered controller except the cutscene view. When the cutscene view was
        /// inactive it is shown with its stripes off, so they appear only through
        /// ShowCutsceneStripes. Afterwards only the alert whose key equals alertKey stays active;
        /// null hides them all.
        /// </summary>
        public void ShowCutsceneHUD(bool forceStripes = false, String alertKey = null)
        {
            foreach (IViewController viewController in viewControllers)
            {
                if (viewController != cutsceneViewController)
                    viewController.Hide();
            }
            
            if (!cutsceneViewController.gameObject.activeSelf)
            {
                cutsceneViewController.Show();
                cutsceneViewController.stripes.SetActive(false);
            }

            if (forceStripes)
            {
                ShowCutsceneStripes(true);
            }

            foreach (SessionViewController.AlertItem alert in cutsceneViewController.alerts)
            {
                alert.Value.SetActive(alert.Key == alertKey);
            }
        }

        /// <summary>
        /// Shows the cutscene stripes. The force option advances the Animator by 10 seconds so the
        /// opening animation lands at its end at once, and the hide option fires ActionEnd.
        /// </summary>
        public void ShowCutsceneStripes(bool force = false, bool hide = false)
        {
            cutsceneViewController.stripes.SetActive(true);
            if (force)
            {
                cutsceneViewController.stripes.GetComponent<Animator>().Update(10.0f);
            }
            if (hide)
                cutsceneViewController.stripes.GetComponent<Animator>().SetTrigger("ActionEnd");
        }

        /// <summary>
        /// Setting IsPauseViewScreen makes TryPause ignore input during the movie. The movie's
        /// ResumeEvent runs OnPauseViewControllerResumeEvent, whose HidePauseView tears the movie
        /// view down. Pause saves the current play state, and the audio switches to the Movie
        /// snapshot with no transition time.
        /// </summary>
        public void ShowMovieHUD(string movie, bool fadeOut = false, Action backgroundAction = null, bool fromWinState = false)
        {
            HideAllViewControllers();
            movieViewController.FromWinState = fromWinState;
            movieViewController.Show();
            movieViewController.StartCoroutine(movieViewController.LoadAndPlay(movie, fadeOut, backgroundAction));
            ShaqFuGame.Instance.Profile.CanPlayMovie (movie);
            IsPauseViewScreen = true;
            Pause();
            AudioManager.Instance.TransitionToSnapshots("Movie", 0.0f);
        }
	    
        /// <summary>
        /// The dialogue key must exist in DialogueDatas; otherwise the indexer throws after the
        /// view is already shown and the game paused. Resume comes from the dialogue view's
        /// ResumeEvent.
        /// </summary>
        public void ShowDialogueHUD(string dialogue)
        {
            HideAllViewControllers();
            dialogueViewController.Show();
            
            Dictionary<string, DialogueData> dialogues = ShaqFuGame.Instance.DialogueDatas;
            Pause();
            dialogueViewController.StartDialogue(dialogues[dialogue]);
            AudioManager.Instance.TransitionToSnapshots("Dialogue", 0.0f);
        }

        /// <summary>
        /// True while the hint panel, the parent of the first hint text, is active.
        /// </summary>
        public bool IsHintActive 
        { 
            get { return sessionViewController.hintTexts[0].transform.parent.gameObject.activeSelf; }
        }

        /// <summary>
        /// Only enqueues the key. UpdateHints shows it once the previous hint has been up for
        /// _hintMinTime.
        /// </summary>
        public void ShowHint (string hintText)
        {
            _hintQueue.Enqueue(hintText);
        }

        /// <summary>
        /// _hintTime keeps falling even while the queue is empty, so a hint queued after a pause in
        /// hints shows on the next frame. With hintMinTime 2 and A then B queued, A shows at once
        /// and B about 2 s later.
        /// </summary>
        public void UpdateHints()
        {
            _hintTime -= Time.deltaTime;
            if(_hintQueue.Count <= 0) return;
            if(_hintTime > 0.0f) return;
            
            _hintTime = _hintMinTime;
            _currentHint = _hintQueue.Dequeue();
            
            Text[] hintTexts = sessionViewController.hintTexts;
            if (_currentHint == "{REMOVE_HINT}")
            {
                if (hintTexts[0].transform.parent.gameObject.activeSelf)
                    hintTexts[0].transform.parent.gameObject.SetActive(false);
                // A removal entry sets the timer to 0 so the next queued hint is not held back.
                _hintTime = 0.0f;
                return;
            }
                        
            if (!hintTexts[0].transform.parent.gameObject.activeSelf)
                hintTexts[0].transform.parent.gameObject.SetActive(true);
            
            SetHintText();
        }

        /// <summary>
        /// Bypasses the queue and updates the cutscene hint at once; {REMOVE_HINT} hides its panel.
        /// </summary>
        public void ShowCutsceneHint (string hintText)
        {
            Text cutsceneHintText = cutsceneViewController.hintText;
            if (hintText == "{REMOVE_HINT}")
            {
                if (cutsceneHintText.transform.parent.gameObject.activeSelf)
                    cutsceneHintText.transform.parent.gameObject.SetActive(false);
                return;
            }
            cutsceneHintText.text = Localization.Substitute(hintText);
            if (!cutsceneHintText.transform.parent.gameObject.activeSelf)
                cutsceneHintText.transform.parent.gameObject.SetActive(true);
        }

        /// <summary>
        /// Lays a localized hint out over the hintTexts slots. Slot 0 holds the leading text and
        /// slot 1 the action icon; slots 3 to 5 hold an alternative-action group, slot 2 the text
        /// after the action, slot 6 a second action and slot 7 the trailing text. For the pieces
        /// "Press ", "Jump" and " to leap", slot 0 gets "Press ", the icon shows Jump, slot 2 shows
        /// " to leap", and slots 6 and 7 are hidden.
        /// </summary>
        private void SetHintText()
        {
            if (string.IsNullOrEmpty(_currentHint) || _currentHint == "{REMOVE_HINT}") 
                return;
            
            PLATFORM platform = ShaqFuGame.Instance.currentPlatform;
            // On PC with a gamepad in use, the XBOX platform is substituted so the glyphs match
            // the pad.
            if (platform == PLATFORM.PC && InputManager.Instance.currentInputSource == INPUT_SOURCE.GAMEPAD)
                platform = PLATFORM.XBOX;
            string[] splits = Localization.SplitByAction(Localization.Substitute(_currentHint, platform));

            // The 0th element is always some simple text
            // If there are only 1 element then this is only the text and no actions
            Text[] hintTexts = sessionViewController.hintTexts;
            hintTexts[0].text = splits[0];
            // The alternative group is hidden first and re-enabled only when needed, so icons from
            // a previous hint do not linger.
            hintTexts[3].transform.parent.parent.gameObject.SetActive(false);
            if (splits.Length > 1)
            {
                // One entry means a single action. More than one entry reads indexes 1 to 3, so
                // such a list needs at least four entries.
                string[] components = splits[1].Split(',');
                // (0) First set up rendering the action itself
                hintTexts[1].transform.parent.GetComponent<ContextActionContainer>().SetAction(components[0]);
                if (components.Length > 1)
                {
                    hintTexts[3].transform.parent.parent.gameObject.SetActive(true);
                    // (1, 2, 3) Then the slash icon separators and actions before and after the image
                    hintTexts[3].transform.parent.GetComponent<ContextActionContainer>().SetAction(components[1]);
                    hintTexts[4].transform.parent.GetComponent<ContextActionContainer>().SetAction(components[2]);
                    hintTexts[5].transform.parent.GetComponent<ContextActionContainer>().SetAction(components[3]);
                }
            }
            hintTexts[1].transform.parent.gameObject.SetActive(splits.Length > 1);

            // (2) Set text after action
            if (splits.Length > 2)
                hintTexts[2].text = splits[2];
            hintTexts[2].gameObject.SetActive(splits.Length > 2);

            if (splits.Length > 3)
            {
                hintTexts[6].transform.parent.gameObject.SetActive(true);
                hintTexts[6].transform.parent.GetComponent<ContextActionContainer>().SetAction(splits[3]);
            }
            else
            {
                hintTexts[6].transform.parent.gameObject.SetActive(false);
            }

            // (3) Set text after action
            if (splits.Length > 4)
                hintTexts[7].text = splits[4];
            hintTexts[7].gameObject.SetActive(splits.Length > 4);
        }

        /// <summary>
        /// Re-renders the current hint so glyphs follow the active input device. Nothing happens
        /// before the first hint, since SetHintText returns on an empty hint.
        /// </summary>
        private void OnChangeInputSource(INPUT_SOURCE inputSource)
        {
            SetHintText();
        }

        /// <summary>
        /// Re-renders the current hint in the newly selected language.
        /// </summary>
        private void OnChangeLanguage()
        {
            SetHintText();
        }

        /// <summary>
        /// The text is always written, but the Subtitles bool is only turned on when the subtitles
        /// setting is above 0. OnSubtitlesSettingsChange keeps the bool in step later.
        /// </summary>
        public void ShowDialogue (string hintText)
        {
            Text currentText = mobileControl.Hint;
            if (hintText == "{REMOVE_HINT}")
            {
                currentText.text = string.Empty;
                mobileControlAnimator.SetBool("Subtitles", false);
                return;
            }
            currentText.text = Localization.Substitute(hintText);
            if (Game.Instance.CurrentGameSettings.GetParamValue<int>("subtitles") > 0)
                mobileControlAnimator.SetBool("Subtitles", true);
        }

        public void UpdateKillEvent(int count, int total, bool complete = false, bool show = false)
        {
            // Slot 0 shows the total and slot 1 a fraction such as (3/10). The bar stays visible
            // until complete is true.
            mobileControl.SlayCount[0].text = total.ToString();
            mobileControl.SlayCount[1].text = string.Format("({0}/{1})", count, total);
            mobileControlAnimator.SetBool("SlayBar", !complete);
        }

        private void OnSubtitlesSettingsChange(object sender, SettingsEventArgs settingsParamArgs)
        {
            Text currentText = mobileControl.Hint;
            // Turning subtitles off hides the bar at once; turning them on shows it only when a
            // line is already present.
            if (Game.Instance.CurrentGameSettings.GetParamValue<int>("subtitles") <= 0)
                mobileControlAnimator.SetBool("Subtitles", false);
            else if (!string.IsNullOrEmpty(currentText.text))
                mobileControlAnimator.SetBool("Subtitles", true);
        }

        /// <summary>
        /// Polled from Update each frame.
        /// </summary>
        public void CheckClickEsc()
        {
            if (Input.GetKeyDown(KeyCode.Escape) || InputManager.Instance.GetGamepadButtonDown("Start Button"))
                TryPause();
        }

        /// <summary>
        /// Builds a new array on each read. TryPause skips null entries, and any active one blocks
        /// pausing.
        /// </summary>
        private BaseViewController[] PauseBlockers
        {
            get
            {
                return new BaseViewController[]
                {
                    cutsceneViewController, confirmViewController, rateViewController, loadingViewController, 
                    movieViewController, winViewController, loseViewController, dialogueViewController
                };
            }
        }

        /// <summary>
        /// Pauses only when the pause screen is not already up, no blocking view is active, and the
        /// session view is active and visible.
        /// </summary>
        public void TryPause()
        {
            if (IsPauseViewScreen)
                return;

            foreach (var controller in PauseBlockers)
                if (controller != null && controller.gameObject != null && controller.gameObject.activeSelf)
                    return;

            if (sessionViewController != null &&
                sessionViewController.gameObject != null &&
                sessionViewController.gameObject.activeSelf &&
                sessionViewController.IsVisible())
            {
                // Pause must run before ShowPauseView so wasPlayState captures the state from
                // before pausing.
                Pause();
                ShowPauseView();
            }
        }

        protected void FindViewControllers()
        {
            // Runs once: after the first lookup sessionViewController is set and later calls
            // return.
            if(null != sessionViewController)
                return;

            Transform guiSystemTransform = GameObject.FindGameObjectWithTag("GUISystem").transform;
            // The true argument includes inactive objects. Each lookup takes the first match in
            // hierarchy order and throws if none exists.
            sessionViewController = guiSystemTransform.GetComponentsInChildren<SessionViewController>(true)[0];
            pauseViewController = guiSystemTransform.GetComponentsInChildren<PauseViewController>(true)[0];
            loadingViewController = guiSystemTransform.GetComponentsInChildren<LoadingViewController>(true)[0];
            winViewController = guiSystemTransform.GetComponentsInChildren<WinViewController>(true)[0];
            loseViewController = guiSystemTransform.GetComponentsInChildren<LoseViewController>(true)[0];
            movieViewController = guiSystemTransform.GetComponentsInChildren<MovieViewController>(true)[0];
            dialogueViewController = guiSystemTransform.GetComponentsInChildren<DialogueViewController>(true)[0];
            cutsceneViewController = guiSystemTransform.GetComponentsInChildren<CutsceneViewController>(true)[0];
            settingsViewController = guiSystemTransform.GetComponentsInChildren<SettingsViewController>(true)[0];
            keyboardViewController = guiSystemTransform.GetComponentsInChildren<KeyboardViewController>(true)[0];
            gamepadViewController = guiSystemTransform.GetComponentsInChildren<GamepadViewController>(true)[0];
            // ConfirmViewController has several instances; entries 0, 2 and 3 are used here for
            // confirm, rate and unlock.
            confirmViewController = guiSystemTransform.GetComponentsInChildren<ConfirmViewController>(true)[0];
            rateViewController = guiSystemTransform.GetComponentsInChildren<ConfirmViewController>(true)[2];
            unlockViewController = guiSystemTransform.GetComponentsInChildren<ConfirmViewController>(true)[3];

            // Registers controllers with the base manager, whose viewControllers list
            // ShowCutsceneHUD walks.
            AddViewController(sessionViewController);
            AddViewController(pauseViewController);
            AddViewController(loadingViewController);
            AddViewController(winViewController);
            AddViewController(loseViewController);
            AddViewController(dialogueViewController);
            AddViewController(cutsceneViewController);
            AddViewController(settingsViewController);
            AddViewController(keyboardViewController);
            AddViewController(gamepadViewController);
            AddViewController(confirmViewController);
            AddViewController(rateViewController);
            AddViewController(unlockViewController);
        }

        /// <summary>
        /// The loading view is the first one shown by the base manager's flow.
        /// </summary>
        protected override void ShowCustomViewControllers()
        {
            loadingViewController.Show();
        }

        protected override void SubscribeEventHandlers()
        {
            base.SubscribeEventHandlers();
            
            pauseViewController.ResumeEvent    += OnPauseViewControllerResumeEvent;
            pauseViewController.SettingsEvent  += OnPauseViewControllerSettingsEvent;
            pauseViewController.MainMenuEvent  += OnMainMenuEvent;
            loseViewController.LoadCheckpointEvent    += OnLoseViewControllerLoadCheckpointEvent;
            winViewController.RestartEvent            += OnWinViewControllerRestartEvent;
            winViewController.UnlockEvent             += OnShowUnlockPopup;
            // Movie resume shares the pause resume handler, so ending a movie runs HidePauseView
            // and restores the play state.
            movieViewController.ResumeEvent           += OnPauseViewControllerResumeEvent;
            dialogueViewController.ResumeEvent        += OnDialogueViewControllerResumeEvent;
            settingsViewController.BackEvent          += OnSettingsViewControllerCloseEvent;
            settingsViewController.KeyboardEvent      += OnSettingsViewControllerKeyboardEvent;
            settingsViewController.GamepadEvent       += OnSettingsViewControllerGamepadEvent;
            keyboardViewController.BackEvent          += OnControlsCloseEvent;
            gamepadViewController.BackEvent           += OnControlsCloseEvent;
            // These two hooks keep the hint glyphs and language current. Every subscription here
            // has a matching removal in UnsubscribeEventHandlers, and the two lists must change
            // together.
            InputManager.Instance.OnChangeInputSource += OnChangeInputSource;
            Localization.OnChangeLanguage             += OnChangeLanguage;
        }

        protected override void UnsubscribeEventHandlers()
        {
            base.UnsubscribeEventHandlers();

            pauseViewController.ResumeEvent    -= OnPauseViewControllerResumeEvent;
            pauseViewController.SettingsEvent  -= OnPauseViewControllerSettingsEvent;
            pauseViewController.MainMenuEvent  -= OnMainMenuEvent;
            loseViewController.LoadCheckpointEvent    -= OnLoseViewControllerLoadCheckpointEvent;
            winViewController.RestartEvent            -= OnWinViewControllerRestartEvent;
            winViewController.UnlockEvent             -= OnShowUnlockPopup;
            movieViewController.ResumeEvent           -= OnPauseViewControllerResumeEvent;
            dialogueViewController.ResumeEvent        -= OnDialogueViewControllerResumeEvent;
            settingsViewController.BackEvent          -= OnSettingsViewControllerCloseEvent;
            settingsViewController.KeyboardEvent      -= OnSettingsViewControllerKeyboardEvent;
            settingsViewController.GamepadEvent       -= OnSettingsViewControllerGamepadEvent;
            keyboardViewController.BackEvent          -= OnControlsCloseEvent;
            gamepadViewController.BackEvent           -= OnControlsCloseEvent;
            InputManager.Instance.OnChangeInputSource -= OnChangeInputSource;
            Localization.OnChangeLanguage             -= OnChangeLanguage;
        }

        /// <summary>
        /// Returns the HUD to a neutral state: it clears the indices and special moves, ends both
        /// dances and hides the boss bar. It also clears the pause flag and all three input locks,
        /// so the next session starts unlocked.
        /// </summary>
        public override void Deactivate()
        {
            base.Deactivate();
            IconAlertIndex = 0;
            BossIndex = 0;
            AvatarIndex = 0;

            SpecialMoveUiProxy.Clear();
            EndDance();
            EndDance(false);
            UpdateBossHealthBar();
            IsPauseViewScreen = false;
            LockPowerAttackButton = false;
            LockDashButton = false;
            LockSuperButton = false;
        }

        /// <summary>
        /// Restores the state saved by the latest Pause. If Pause runs twice without a Resume in
        /// between, the second call saves PAUSE itself and the game stays paused.
        /// </summary>
        public void Resume()
        {
            Game.Instance.CurrentGameState.SetPlayState(wasPlayState);
        }

        public void Pause()
        {
            wasPlayState = Game.Instance.CurrentGameState.CurrentPlayState;
            Game.Instance.CurrentGameState.SetPlayState(PlayStateTypes.PAUSE);
        }

        /// <summary>
        /// Jump and Attack are disabled directly. PowerAttack, Dash and SuperAttack only set flags,
        /// which the bar update methods read, so those buttons change on their next update. Unknown
        /// names are ignored.
        /// </summary>
        public void LockInput(string input)
        {
            switch (input)
            {
                case "Jump":
                    mobileControl.JumpButton.interactable = false;
                    break;
                
                case "Attack":
                    mobileControl.AttackButton.interactable = false;
                    break;
                
                case "PowerAttack":
                    LockPowerAttackButton = true;
                    break;
                
                case "Dash":
                    LockDashButton = true;
                    break;
                
                case "SuperAttack":
                    LockSuperButton = true;
                    break;
            }
        }

        /// <summary>
        /// Mirrors LockInput. Flag-based buttons become usable only when their bar update next runs
        /// and there is enough charge.
        /// </summary>
        public void UnlockInput(string input)
        {
            switch (input)
            {
                case "Jump":
                    mobileControl.JumpButton.interactable = true;
                    break;
                
                case "Attack":
                    mobileControl.AttackButton.interactable = true;
                    break;
                
                case "PowerAttack":
                    LockPowerAttackButton = false;
                    break;
                
                case "Dash":
                    LockDashButton = false;
                    break;
                
                case "SuperAttack":
                    LockSuperButton = false;
                    break;
            }
        }

        protected override void OnGameModeChangeEvent(object sender, StrEventArg strEventArg) 
        {
            // Passes the event's string straight through as the mode name.
            Game.Instance.ActivateGameMode(strEventArg.StringData);
        }

        /// <summary>
        /// The pause view is hidden while the confirm dialog is open. Yes switches to MenuGameMode,
        /// and No brings the pause view back.
        /// </summary>
        private void OnMainMenuEvent(object sender, EventArgs eventArgs)
        {
            pauseViewController.Hide();
            confirmViewController.Show(Localization.GetValue("EXIT_MENU_POP_TITLE"), Localization.GetValue("EXIT_MENU_POP_TXT"), (result) =>
            {
                if(result) {
                    Game.Instance.ActivateGameMode("MenuGameMode");
                } else {
                    pauseViewController.Show();
                }
            });
        }

        private void OnPauseViewControllerResumeEvent(object sender, EventArgs eventArgs)
        {
            // HidePauseView restores the views first; InvokeResumeEvent then notifies listeners
            // and restores the play state.
            HidePauseView();
            InvokeResumeEvent();
        }

        private void OnPauseViewControllerSettingsEvent(object sender, EventArgs eventArgs)
        {
            ShowSettingsView();
        }

        /// <summary>
        /// Back from settings returns to the pause view, which stays logically open throughout.
        /// </summary>
        private void OnSettingsViewControllerCloseEvent(object sender, EventArgs eventArgs)
        {
            settingsViewController.Hide();
            pauseViewController.Show();
        }

        private void OnSettingsViewControllerKeyboardEvent(object sender, EventArgs eventArgs)
        {
            keyboardViewController.Show();
        }

        private void OnSettingsViewControllerGamepadEvent(object sender, EventArgs eventArgs)
        {
            gamepadViewController.Show();
        }

        /// <summary>
        /// Back from the keyboard or gamepad controls returns to the settings.
        /// </summary>
        private void OnControlsCloseEvent(object sender, EventArgs eventArgs)
        {
            (sender as BaseViewController).Hide();
            // Settings was not hidden when the controls page opened, so showing it again brings it
            // forward.
            settingsViewController.Show();
        }

        /// <summary>
        /// The play state is restored first. If a cutscene is active, the cutscene HUD returns with
        /// its stripes forced. If none is active, or the cutscene state is null, the session HUD
        /// and main theme come back.
        /// </summary>
        private void OnDialogueViewControllerResumeEvent(object sender, EventArgs eventArgs)
        {
            Resume();
            if (ZoneManager.Instance.IsCutsceneActive.HasValue)
            {
                if (ZoneManager.Instance.IsCutsceneActive.Value)
                {
                    ShowCutsceneHUD(true);
                }
                else
                {
                    dialogueViewController.Hide();
                    sessionViewController.Show();
                    AudioManager.Instance.SetMainTheme(AudioManager.Instance.CurrentMainTheme);
                }
            }
            else
            {
                dialogueViewController.Hide();
                sessionViewController.Show();
                AudioManager.Instance.SetMainTheme(AudioManager.Instance.CurrentMainTheme);
            }
        }

        /// <summary>
        /// Restarts from the current checkpoint by handing the level and checkpoint to MenuGameMode
        /// through DirtyLevelInfo, then activating that mode.
        /// </summary>
        private void OnLoseViewControllerLoadCheckpointEvent(object sender, EventArgs eventArgs)
        {
            LevelManager.Instance.Restarted = true;
            ShowGameHUD();
            MenuGameMode menuGameMode = (MenuGameMode)Game.Instance.Modes.GetState("MenuGameMode");
            menuGameMode.DirtyLevelInfo = new MenuLoadLevelInfo(LevelManager.Instance.CurrentLevelIndex,
																LevelManager.Instance.CurrentCheckpointIndex,
                                                                -1);
            Game.Instance.ActivateGameMode("MenuGameMode");
        }

		/// <summary>
		/// Unlike the checkpoint restart, this one passes checkpoint 0 and leaves Restarted unset.
		/// </summary>
		private void OnWinViewControllerRestartEvent(object sender, EventArgs eventArgs)
		{
			ShowGameHUD();
			MenuGameMode menuGameMode = (MenuGameMode)Game.Instance.Modes.GetState("MenuGameMode");
			menuGameMode.DirtyLevelInfo = new MenuLoadLevelInfo(LevelManager.Instance.CurrentLevelIndex,
			                                                     0,
			                                                     -1);
			Game.Instance.ActivateGameMode("MenuGameMode");
		}

        public override void Update()
        {
            base.Update();
            if (sessionViewController.gameObject.activeSelf)
            {
                // Avatar flags are only pushed while the session view is active.
                mobileControlAnimator.SetBool("Shaqtus", AvatarIndex == 1.0f);
                mobileControlAnimator.SetBool("Diesel", AvatarIndex == 2.0f);
            }
            if(PointsTime > 0.0f)
            {
                PointsTime -= Time.deltaTime;
                if(PointsTime <= 0.0f)
                {
                    PointsTime = 0.0f;
                    sessionViewController.HitAlert[0].transform.parent.gameObject.SetActive(false);
                    sessionViewController.HitAlert[1].transform.parent.gameObject.SetActive(false);
                    sessionViewController.GamePoints.transform.parent.GetComponent<Animator>().SetTrigger("Gain");

                }
            }

            // While a zone is active and no forced arrow is requested, the arrow is hidden and the
            // timer reloaded with the after-zone delay.
            if (ZoneManager.Instance.IsZoneActive() && !ZoneManager.Instance.ForceShowArrow)
            {
                if (sessionViewController.Arrow.activeSelf)
                    sessionViewController.Arrow.SetActive(false);
                arrowTimer = _arrowAfterZoneDelay;
            }
            else
            {
                arrowTimer -= Time.deltaTime;
                // The XOR acts only when the due state disagrees with the arrow's visibility.
                // While the loading view is up the arrow stays hidden, and the check repeats each
                // frame.
                if (arrowTimer < 0.0f ^ sessionViewController.Arrow.activeSelf)
                {
                    bool isLoadingActive = loadingViewController != null && loadingViewController.gameObject.activeSelf;
                    sessionViewController.Arrow.SetActive(arrowTimer < 0.0f && !isLoadingActive);
                    if (!isLoadingActive && arrowTimer < 0.0f)
                    {
                        sessionViewController.Arrow.GetComponent<Animator>().SetInteger("Direction", ZoneManager.Instance.IsDownArrowDirection() ? 1 : 0);
                    }
                }
                // For a downward arrow the timer never reloads, so the arrow stays on until a zone
                // becomes active again.
                if (arrowTimer < -_arrowActiveTime && !ZoneManager.Instance.IsDownArrowDirection())
                {
                    arrowTimer = _arrowInactiveTime;
                }
                else if (arrowTimer < 0.0f)
                {
                    Vector3? arrowPosition = ZoneManager.Instance.GetArrowPosition();
                    if (arrowPosition.HasValue)
                    {
                        // Vector3.one is subtracted before scaling, so viewport (0.5, 0.5) becomes
                        // (-960, -540). With no target position, a fixed spot is used instead.
                        Vector2 reposition = Vector2.Scale(Camera.main.WorldToViewportPoint(arrowPosition.Value) - Vector3.one, new Vector2(1920.0f, 1080.0f));
                        sessionViewController.Arrow.GetComponent<RectTransform>().anchoredPosition = reposition;
                    }
                    else
                    {
                        sessionViewController.Arrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(-209, 250);
                    }
                }
            }

            // Hints and pause input are handled after all view updates each frame.
            UpdateHints();
            CheckClickEsc();
        }

        /// <summary>
        /// Moves the hint panel to the player's screen position only while it is visible, using the
        /// same 1920 by 1080 scaling.
        /// </summary>
        public void UpdatePlayerPosition(Vector3 position)
        {
            if (sessionViewController.hintTexts[0].transform.parent.gameObject.activeSelf)
            {
                sessionViewController.hintTexts[0].transform.parent.
                    GetComponent<RectTransform>().anchoredPosition = Vector2.Scale(Camera.main.WorldToViewportPoint(position), new Vector2(1920.0f, 1080.0f));
            }
        }

        public void LateUpdate()
        {
        }

        /// <summary>
        /// The handler is copied before the null check. Subscribers run before Resume, so they
        /// still see the paused state.
        /// </summary>
        protected virtual void InvokeResumeEvent()
        {
            EventHandler<EventArgs> handler = ResumeEvent;
            if(null != handler)
            {
                handler(this, EventArgs.Empty);
            }
            Resume();
        }

        /// <summary>
        /// Written by Pause and read by Resume.
        /// </summary>
        private PlayStateTypes wasPlayState;
        private float _energyFlashTime;

        private Button superAttackButton;
        /// <summary>
        /// Cached lazily by UpdateContextAction.
        /// </summary>
        private Button contextButton;
        /// <summary>
        /// Starts at 0 and is decreased every frame by UpdateHints.
        /// </summary>
        private float _hintTime;
        // Input locking
        private bool LockPowerAttackButton;
        /// <summary>
        /// Read by UpdateDashBar and UpdateDieselEnergyBar when deciding whether the dash button is
        /// usable.
        /// </summary>
        private bool LockDashButton;
        /// <summary>
        /// Read by UpdateEnergyBar; while true the super-attack button stays disabled regardless of
        /// charges.
        /// </summary>
        private bool LockSuperButton;
    }
}
