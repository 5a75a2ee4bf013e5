/*
 * Runs the main-menu screens. Init finds every view controller under the object tagged "GUISystem"
 * and registers each one with the base manager. After that, the subscribed handlers move between
 * screens by hiding one controller and showing another. Starting a new game or picking a chapter
 * stores a MenuLoadLevelInfo on the MenuGameMode and opens the loading screen with a background
 * for that level. The level chosen in OnSelectLevelEvent is kept in levelIndex until
 * OnSelectChapterEvent uses it. The handlers use the fields that FindViewControllers fills in, so
 * the lookup must run before subscription.
 */
using System;
using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.RMS;
using com.lordazo.shaqfu.GUI;
using com.lordazo.shaqfu.GUI.Events;
using com.lordazo.shaqfu.Managers;
using UnityEngine;


namespace com.lordazo.shaqfu.Core
{
    /// <summary>
    /// Menu HUD manager whose controller fields are each looked up once and then reused for every
    /// screen change.
    /// </summary>
    public class MenuHUDManager : UIHudManager
    {
        #region Private Fields

        private MenuViewController menuViewController;
        private SettingsViewController settingsViewController;
        private KeyboardViewController keyboardViewController;
        private GamepadViewController gamepadViewController;
        /// <summary>
        /// Holds every ChapterViewController under the canvas, inactive ones included. All of them
        /// share the same handlers.
        /// </summary>
        private ChapterViewController[] chapterViewControllers;
        private LoadingViewController loadingViewController;
        private ConfirmViewController confirmViewController;
        private DifficultyViewController difficultyViewController;
        private MovieViewController movieViewController;
        private CreditsViewController creditsViewController;
        private BestiaryViewController bestiaryViewController;
        private BestiaryInfoViewController bestiaryInfoViewController;
        private WinViewController winViewController;
        private LoseViewController loseViewController;
        /// <summary>
        /// A second ConfirmViewController reference, used only for the buy popup. It is the fourth
        /// such component found under the canvas, so it is a different dialog from
        /// confirmViewController.
        /// </summary>
        private ConfirmViewController unlockViewController;
        /// <summary>
        /// Level index from the last OnSelectLevelEvent. OnSelectChapterEvent reads it to build the
        /// load info and choose the scene, so it must be set first or it stays at its default of 0.
        /// </summary>
        private int levelIndex;
        /// <summary>
        /// Chapter screen currently in use. It starts at 0 and every assignment here also sets 0,
        /// so element 0 is the screen that gets shown.
        /// </summary>
        private int _chapterViewControllerIndex;

        #endregion


        #region Constructor

        /// <summary>
        /// Controllers are not looked up here; that waits for Init, when the GUI canvas can be
        /// searched.
        /// </summary>
        public MenuHUDManager(GameMode pGameMode)
            : base(pGameMode)
        {
        }

        #endregion


        #region Override Methods

        public override void Init()
        {
            base.Init();

            // Runs after base initialisation. Each field is filled only while it is still null, so
            // repeated calls keep the existing references and do not register duplicates.
            FindViewControllers();
        }

        /// <summary>
        /// Hides every registered controller, then shows the loading screen. For example, levelName
        /// "Level1" loads "GUI/Textures/Loading/Loading_Level1". A null or empty name gives no
        /// texture, and so does a resource that is not a Texture, because of the "as" cast.
        /// </summary>
        public void ShowLoadingScreen(string levelName)
        {
            HideAllViewControllers();

            Texture backgroundTexture = 
                !string.IsNullOrEmpty(levelName) ? 
                    ResourceManager.LoadUnityResource("GUI/Textures/Loading/Loading_" + levelName, typeof(Texture)) 
                        as Texture 
                    : null;
            loadingViewController.Show(backgroundTexture, true);
            // Win and lose screens get the same background, so they match the level being loaded.
            winViewController.Back.texture = loseViewController.Back.texture = backgroundTexture;
        }

        /// <summary>
        /// Unlike OnCreditsEvent, this hides the menu at once instead of opening credits from the
        /// menu's hide callback. It also records whether credits were opened from a session.
        /// </summary>
        public void ShowCredits(bool fromSession)
        {
            menuViewController.Hide();
            settingsViewController.Hide();
            creditsViewController.FromSession = fromSession;
            creditsViewController.Show();

            AudioManager.Instance.SetMainTheme(ShaqFuGame.Instance.GetConfigString("creditsTheme"));
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Searches with includeInactive true, so hidden screens are found too, and takes the first
        /// match of each type. A type with no instance under the canvas throws
        /// IndexOutOfRangeException.
        /// </summary>
        protected void FindViewControllers()
        {
            // FindGameObjectWithTag returns only an active object. With no active "GUISystem"
            // object, reading .transform fails.
            Transform canvas = GameObject.FindGameObjectWithTag("GUISystem").transform;

            if (null == menuViewController)
            {
                menuViewController = canvas.GetComponentsInChildren<MenuViewController>(true)[0];
                AddViewController(menuViewController);
            }

            if (null == chapterViewControllers)
            {
                chapterViewControllers = canvas.GetComponentsInChildren<ChapterViewController>(true);

                foreach (ChapterViewController currentChapterViewController in chapterViewControllers)
                {
                    AddViewController(currentChapterViewController);
                }
            }

            if (null == loadingViewController)
            {
                loadingViewController = canvas.GetComponentsInChildren<LoadingViewController>(true)[0];
                AddViewController(loadingViewController);
            }

            if (null == settingsViewController)
            {
                settingsViewController = canvas.GetComponentsInChildren<SettingsViewController>(true)[0];
                AddViewController(settingsViewController);
            }

            if (null == keyboardViewController)
            {
                keyboardViewController = canvas.GetComponentsInChildren<KeyboardViewController>(true)[0];
                AddViewController(keyboardViewController);
            }

            if (null == gamepadViewController)
            {
                gamepadViewController = canvas.GetComponentsInChildren<GamepadViewController>(true)[0];
                AddViewController(gamepadViewController);
            }

            if (null == confirmViewController)
            {
                // The first ConfirmViewController is the general dialog for the reset and quit
                // prompts.
                confirmViewController = canvas.GetComponentsInChildren<ConfirmViewController>(true)[0];
                AddViewController(confirmViewController);
            }

            if (null == difficultyViewController)
            {
                difficultyViewController = canvas.GetComponentsInChildren<DifficultyViewController>(true)[0];
                AddViewController(difficultyViewController);
            }

            if (null == movieViewController)
            {
                movieViewController = canvas.GetComponentsInChildren<MovieViewController>(true)[0];
                AddViewController(movieViewController);
            }

            if (null == creditsViewController)
            {
                creditsViewController = canvas.GetComponentsInChildren<CreditsViewController>(true)[0];
                AddViewController(creditsViewController);
            }

            if (null == bestiaryViewController)
            {
                bestiaryViewController = canvas.GetComponentsInChildren<BestiaryViewController>(true)[0];
                AddViewController(bestiaryViewController);
            }

            if (null == bestiaryInfoViewController)
            {
                bestiaryInfoViewController = canvas.GetComponentsInChildren<BestiaryInfoViewController>(true)[0];
                AddViewController(bestiaryInfoViewController);
            }

            if (null == winViewController)
            {
                winViewController = canvas.GetComponentsInChildren<WinViewController>(true)[0];
                AddViewController(winViewController);
            }

            if (null == loseViewController)
            {
                loseViewController = canvas.GetComponentsInChildren<LoseViewController>(true)[0];
                AddViewController(loseViewController);
            }

            if (null == unlockViewController)
            {
                // Index 3 requires at least four ConfirmViewController components under the
                // canvas; with fewer, this throws.
                unlockViewController = canvas.GetComponentsInChildren<ConfirmViewController>(true)[3];
                AddViewController(unlockViewController);
            }
        }

        /// <summary>
        /// At startup only the main menu is shown; every other screen is opened by the handlers.
        /// </summary>
        protected override void ShowCustomViewControllers()
        {
            menuViewController.Show();
        }

        /// <summary>
        /// Public entry point, so code outside the manager can bring the main menu back.
        /// </summary>
        public void ShowMenuViewController()
        {
            menuViewController.Show();
        }

        protected override void SubscribeEventHandlers()
        {
            base.SubscribeEventHandlers();

            // Main menu and settings both send CreditsEvent to the same handler.
            menuViewController.NewGameEvent += OnNewGameEvent;
            menuViewController.SelectLevelEvent += OnSelectLevelEvent;
            menuViewController.SettingsEvent += OnSettingsEvent;
            menuViewController.CreditsEvent += OnCreditsEvent;
            settingsViewController.CreditsEvent += OnCreditsEvent;
            menuViewController.BestiaryEvent += OnBestiaryEvent;
            menuViewController.QuitGameEvent += OnQuitGameEvent;

            // All chapter screens share one set of handlers, which tell them apart by sender or by
            // _chapterViewControllerIndex.
            foreach (ChapterViewController currentChapterViewController in chapterViewControllers)
            {
                currentChapterViewController.SelectLevelEvent += OnSelectLevelEvent;
                currentChapterViewController.SelectChapterEvent += OnSelectChapterEvent;
                currentChapterViewController.BackEvent += OnBackChapterEvent;
                currentChapterViewController.PlayMovieEvent += OnPlayMovieEvent;
                currentChapterViewController.BuyEvent += OnBuyPopup;
            }

            settingsViewController.BackEvent += OnBackEvent;
            settingsViewController.KeyboardEvent += OnKeyboardEvent;
            settingsViewController.GamepadEvent += OnGamepadEvent;
            keyboardViewController.BackEvent += OnCloseControls;
            gamepadViewController.BackEvent += OnCloseControls;
            creditsViewController.BackEvent += OnCloseCredits;
            bestiaryViewController.BackEvent += OnBackEvent;
            bestiaryViewController.PlayMovieEvent += OnPlayMovieEvent;
            bestiaryViewController.BestiaryInfoEvent += OnBestiaryInfoEvent;
            bestiaryInfoViewController.BackEvent += OnCloseBestiaryInfo;
            movieViewController.ResumeEvent += OnCloseMovie;
        }

        protected override void UnsubscribeEventHandlers()
        {
            base.UnsubscribeEventHandlers();

            // Must mirror SubscribeEventHandlers entry for entry. Any handler missing here stays
            // attached after unsubscription.
            menuViewController.NewGameEvent -= OnNewGameEvent;
            menuViewController.SelectLevelEvent -= OnSelectLevelEvent;
            menuViewController.SettingsEvent -= OnSettingsEvent;
            menuViewController.CreditsEvent -= OnCreditsEvent;
            settingsViewController.CreditsEvent -= OnCreditsEvent;
            menuViewController.BestiaryEvent -= OnBestiaryEvent;
            menuViewController.QuitGameEvent -= OnQuitGameEvent;

            foreach (ChapterViewController currentChapterViewController in chapterViewControllers)
            {
                currentChapterViewController.SelectLevelEvent -= OnSelectLevelEvent;
                currentChapterViewController.SelectChapterEvent -= OnSelectChapterEvent;
                currentChapterViewController.BackEvent -= OnBackChapterEvent;
                currentChapterViewController.PlayMovieEvent -= OnPlayMovieEvent;
                currentChapterViewController.BuyEvent -= OnBuyPopup;
            }

            settingsViewController.BackEvent -= OnBackEvent;
            settingsViewController.KeyboardEvent -= OnKeyboardEvent;
            settingsViewController.GamepadEvent -= OnGamepadEvent;
            keyboardViewController.BackEvent -= OnCloseControls;
            gamepadViewController.BackEvent -= OnCloseControls;
            creditsViewController.BackEvent -= OnCloseCredits;
            bestiaryViewController.BackEvent -= OnBackEvent;
            bestiaryViewController.PlayMovieEvent -= OnPlayMovieEvent;
            bestiaryViewController.BestiaryInfoEvent -= OnBestiaryInfoEvent;
            bestiaryInfoViewController.BackEvent -= OnCloseBestiaryInfo;
            movieViewController.ResumeEvent -= OnCloseMovie;
        }

        #endregion


        #region Event Handlers

        /// <summary>
        /// If progress is saved, the player confirms the reset first, then picks a difficulty. Only
        /// two yes answers reach StartNewGame; any no returns to the menu. The lambdas capture
        /// eventArgs, so the level index from the event carries through both dialogs.
        /// </summary>
        private void OnNewGameEvent(object sender, IntEventArg eventArgs)
        {
            if (ShaqFuGame.Instance.Profile.DoesProgressExist())
            {
                // Check if User wants to reset saved data
                confirmViewController.Show(Localization.GetValue("EXIT_MENU_RESET_TITLE"),
                                           Localization.GetValue("EXIT_MENU_RESET_TXT"),
                                           (result) =>
                                           {
                                               if (result)
                                               {
                                                   difficultyViewController.Show(Localization.GetValue("LVL_DIF_CAPTION"), null, (result1) =>
                                                   {
                                                       if (result1)
                                                           StartNewGame(eventArgs);
                                                       else
                                                           menuViewController.Show();
                                                   });
                                               }
                                               else
                                               {
                                                   menuViewController.Show();
                                               }
                                           });
            }
            else
            {
                // Start New Game
                difficultyViewController.Show(Localization.GetValue("LVL_DIF_CAPTION"), null, (result1) =>
                {
                    if (result1)
                        StartNewGame(eventArgs);
                    else
                        menuViewController.Show();
                });
            }
        }

        private void StartNewGame(IntEventArg eventArgs)
        {
            // Difficulty is read before Reset and written back after it, so the value in the
            // profile survives the wipe.
            int difficulty = ShaqFuGame.Instance.Profile.Difficulty;

            ShaqFuGame.Instance.Profile.Reset();

            ShaqFuGame.Instance.Profile.Difficulty = difficulty;

            MenuGameMode menuGameMode = (MenuGameMode)CurrentGameMode;
            // Load info for the level index from the event, with 0 as its second argument.
            menuGameMode.DirtyLevelInfo = new MenuLoadLevelInfo(eventArgs.IntData, 0, -1);

            // The load info above is stored either way. The loading screen opens only when no
            // level load is already running, and IntData must be a valid index into LevelDatas.
            if (!LevelManager.Instance.IsLoading)
            {
                ShowLoadingScreen(ShaqFuGame.Instance.LevelDatas[eventArgs.IntData].SceneName);
            }
        }

        private void OnSelectLevelEvent(object sender, IntEventArg eventArgs)
        {
            levelIndex = eventArgs.IntData;

            // True while either Shift key or either bumper is held.
            bool shift = (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift));
            shift |= (Input.GetButton("RB Button") || Input.GetButton("LB Button"));
            menuViewController.Hide(() =>
            {
                // Runs in the callback passed to Hide. If the current chapter screen is already
                // active, it is re-shown with the new level. Otherwise the index is set back to 0
                // and that screen is shown.
                if (chapterViewControllers[_chapterViewControllerIndex].gameObject.activeSelf)
                    chapterViewControllers[_chapterViewControllerIndex].Show(levelIndex);
                else
                {
                    if (shift)
                        chapterViewControllers[_chapterViewControllerIndex = 0].Show(levelIndex);
                    else
                        chapterViewControllers[_chapterViewControllerIndex = 0].Show(levelIndex);
                }
            });
        }

        private void OnSettingsEvent(object sender, EventArgs eventArgs)
        {
            settingsViewController.Show();
        }

        private void OnKeyboardEvent(object sender, EventArgs eventArgs)
        {
            keyboardViewController.Show();
        }

        private void OnGamepadEvent(object sender, EventArgs eventArgs)
        {
            gamepadViewController.Show();
        }

        /// <summary>
        /// Back from the keyboard or gamepad controls returns to the settings.
        /// </summary>
        private void OnCloseControls(object sender, EventArgs eventArgs)
        {
            (sender as BaseViewController).Hide();
            settingsViewController.Show();
        }

        /// <summary>
        /// Settings hides at once. Credits opens from the menu's hide callback, and the credits
        /// music starts right away.
        /// </summary>
        private void OnCreditsEvent(object sender, IntEventArg eventArgs)
        {
            settingsViewController.Hide();
            menuViewController.Hide(creditsViewController.Show);

            AudioManager.Instance.SetMainTheme(ShaqFuGame.Instance.GetConfigString("creditsTheme"));
        }
        
        private void OnBestiaryEvent(object sender, IntEventArg eventArgs)
        {
            bestiaryViewController.Show();
        }

        private void OnSelectChapterEvent(object sender, IntEventArg eventArgs)
        {
            // The event's integer is the bestiary section index. It is paired with the levelIndex
            // stored earlier.
            int bestiarySectionIndex = eventArgs.IntData;

            MenuGameMode menuGameMode = (MenuGameMode)CurrentGameMode;
            menuGameMode.DirtyLevelInfo = new MenuLoadLevelInfo(levelIndex, bestiarySectionIndex, -1);

            if (!LevelManager.Instance.IsLoading)
            {
                ShowLoadingScreen(ShaqFuGame.Instance.LevelDatas[levelIndex].SceneName);
            }
        }

        /// <summary>
        /// Shared by settings and bestiary. It hides every chapter screen, settings and the
        /// bestiary whichever was open, then returns to the menu.
        /// </summary>
        private void OnBackEvent(object sender, EventArgs eventArgs)
        {
            foreach (ChapterViewController currentChapterViewController in chapterViewControllers)
            {
                currentChapterViewController.Hide();
            }

            settingsViewController.Hide();
            bestiaryViewController.Hide();
            menuViewController.Show();
        }

        private void OnCloseCredits(object sender, EventArgs eventArgs)
        {
            // Switching back to the menu music undoes the credits theme set on opening.
            AudioManager.Instance.SetMainTheme(ShaqFuGame.Instance.GetConfigString("menuTheme"));

            creditsViewController.Hide();
            menuViewController.Show();
        }

        private void OnBackChapterEvent(object sender, EventArgs eventArgs)
        {
            (sender as ChapterViewController).Hide(() =>
            {
                // The menu appears only after the chapter screen's hide completes. A sender that
                // is not a ChapterViewController becomes null here and throws.
                menuViewController.Show();
            });
        }

        private void OnQuitGameEvent(object sender, EventArgs eventArgs)
        {
            // Quit is ignored while any chapter screen is open.
            foreach (ChapterViewController currentChapterViewController in chapterViewControllers)
            {
                if (currentChapterViewController.gameObject.activeSelf)
                    return;
            }

            // Quit is also ignored while settings, the bestiary, credits or a movie is open, so
            // the prompt appears only over the plain menu.
            if(settingsViewController.gameObject.activeSelf || bestiaryViewController.gameObject.activeSelf || creditsViewController.gameObject.activeSelf || movieViewController.gameObject.activeSelf)
            {
                return;
            }

            confirmViewController.Show(Localization.GetValue("EXIT_GAME_POP_TITLE"),
                                       Localization.GetValue("EXIT_GAME_POP_TXT"),
                                       (result) =>
                                       {
                                           if (result)
                                           {
                                               menuViewController.Show();
                                               // The menu is shown before quitting.
                                               // Application.Quit has no effect inside the Unity
                                               // editor, where the menu stays visible.
                                               Application.Quit();
                                           }
                                           else
                                           {
                                               menuViewController.Show();
                                           }
                                       });
        }

        private void OnPlayMovieEvent(object sender, StrEventArg eventArgs)
        {
            (bestiaryViewController.gameObject).SetActive(false);

            // The bestiary is deactivated directly with no hide animation. The movie screen and
            // the "Movie" audio snapshot then replace it with no transition time.
            movieViewController.Show();
            AudioManager.Instance.TransitionToSnapshots("Movie", 0.0f);

            // The coroutine runs on the movie controller's object. Deactivating that object in
            // OnCloseMovie therefore also stops playback.
            movieViewController.StartCoroutine(movieViewController.LoadAndPlay(eventArgs.StringData, false, null));
        }

        private void OnCloseMovie(object sender, EventArgs eventArgs)
        {
            AudioManager.Instance.TransitionToSnapshots("Menu", 0.0f);
            (movieViewController.gameObject).SetActive(false);
            // Chapter screens can also play movies. The bestiary comes back, without animation,
            // only when no chapter screen is active, so closing a chapter's movie leaves that
            // chapter as it was.
            if (!Array.Exists(chapterViewControllers, chapter => chapter.gameObject.activeSelf))
                bestiaryViewController.ShowWithoutAnim();
        }

        /// <summary>
        /// The bestiary list and its detail page swap places; OnCloseBestiaryInfo reverses this.
        /// </summary>
        private void OnBestiaryInfoEvent(object sender, BestiarySectionEventArg bestiarySectionEventArgs)
        {
            bestiaryViewController.Hide();
            bestiaryInfoViewController.Show(bestiarySectionEventArgs.BestiarySectionData);
        }

        private void OnCloseBestiaryInfo(object sender, EventArgs eventArgs)
        {
            bestiaryInfoViewController.Hide();
            bestiaryViewController.Show();
        }

        private void OnBuyPopup(object sender, EventArgs eventArgs)
        {
            unlockViewController.Show(string.Empty,
                                      "$$$$$",
                                      (result) =>
                                      {
                                          // The dialog result always goes to chapter screen 0,
                                          // whichever chapter screen raised BuyEvent.
                                          chapterViewControllers[0].Refresh(result);
                                      });
        }
        #endregion
    }
}
