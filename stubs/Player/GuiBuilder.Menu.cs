// The Player's part: the menu screens of the GUISystem canvas (menu, chapter select, bestiary, credits, settings) and its popups.
using System.Collections.Generic;
using com.lordazo.shaqfu.GUI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Player
{
    public static partial class GuiBuilder
    {
        static void BuildMenuView(Transform root)
        {
            var view = View<MenuViewController>(root, "MenuView", true);
            var t = view.transform;
            Label(t, "Title", "MENU_TITLE");
            Btn(t, "NewGame", "MENU_NEW_GAME", () => view.OnNewGameClick(0));
            // Level 0 is reached only through a new game: the chapter screen lists the levels from 1.
            Btn(t, "SelectLevel", "MENU_SELECT_LEVEL", () => view.OnSelectLevelClick(1));
            Btn(t, "Settings", "MENU_SETTINGS", view.OnSettingsClick);
            Btn(t, "Bestiary", "MENU_BESTIARY", view.OnBestiaryClick);
            Btn(t, "Credits", "MENU_CREDITS", view.OnCreditsClick);
            Btn(t, "Quit", "MENU_QUIT", view.OnApplicationExit);
            view.SoundToggle = MakeToggle(t, "SoundToggle", "MENU_SOUND", true, view.OnToggleSound);
        }

        static void BuildChapterView(Transform root)
        {
            var view = View<ChapterViewController>(root, "ChapterView");
            var t = view.transform;
            Label(t, "Title", "MENU_SELECT_LEVEL");

            // The levels scroll sideways; item 0 is the template that Init fills with level 0 and hides.
            view.LevelScroll = Scroll<ScrollRectPlus>(t, "LevelScroll", true, out var levels);
            view.ChapterItems = new List<ChapterItem> { BuildChapterItem(levels) };

            view.Selector = Panel(t, "Selector").rectTransform;
            view.PrevChapterButton = Btn(t, "PrevChapter", null, null);
            view.NextChapterButton = Btn(t, "NextChapter", null, null);
            // The same two buttons are given both to the view and to the level scroll's private
            // m_PrevButton and m_NextButton fields, so both hold the same objects.
            SetField(view.LevelScroll, "m_PrevButton", view.PrevChapterButton);
            SetField(view.LevelScroll, "m_NextButton", view.NextChapterButton);
            // The checkpoint buttons are handed to the selected level's checkpoint scroll by the view.
            view.PrevCheckpointButton = Btn(t, "PrevCheckpoint", null, null);
            view.NextCheckpointButton = Btn(t, "NextCheckpoint", null, null);

            view.DifficultySwitcher = MakeSwitcher(t, "Difficulty", "LVL_DIF_CAPTION", view.OnSetDifficulty);

            view.Lerp = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
            view.LockMaterial = new Material(Shader.Find("UI/Default"));
            view.LockMaterial.name = "Grayscale";
            view.LockPrefab = LockPrefab();

            view.PlayButton = Btn(t, "Play", "CHAPTER_PLAY", view.OnPlay);
            view.BuyButton = Btn(t, "Buy", "CHAPTER_BUY", view.OnBuy);
            // The Buy button gets an Animation component with no clip added to it.
            view.BuyButton.gameObject.AddComponent<Animation>();
            Btn(t, "Back", "MENU_BACK", view.Back);
        }

        static ChapterItem BuildChapterItem(Transform levels)
        {
            var go = Node(levels, "Level");
            // The level item's Animator is given no controller here.
            go.AddComponent<Animator>();
            var item = go.AddComponent<ChapterItem>();
            var t = go.transform;
            item.Caption = Label(t, "Caption", null);
            item.Caption.gameObject.AddComponent<com.lordazo.shaqfu.Unity.LocalizedText>();
            item.Stage = Label(t, "Stage", null);
            item.Stage.gameObject.AddComponent<com.lordazo.shaqfu.Unity.LocalizedText>();
            item.Points = Label(t, "Points");
            item.Frame = Panel(t, "Frame").rectTransform;

            item.ChapterScroll = Scroll<ScrollRectPlus>(t, "CheckpointScroll", false, out var checkpoints);
            var checkpoint = Node(checkpoints, "Checkpoint").AddComponent<CheckpointItem>();
            checkpoint.GetComponent<RectTransform>().anchoredPosition = Vector2.up * -116f;
            checkpoint.Frame = Panel(checkpoint.transform, "Frame");
            checkpoint.Icon = Add<RawImage>(checkpoint.transform, "Icon");
            checkpoint.Lock = Panel(checkpoint.transform, "Lock", false);
            checkpoint.Name = Label(checkpoint.transform, "Name", null);
            checkpoint.Name.gameObject.AddComponent<com.lordazo.shaqfu.Unity.LocalizedText>();
            item.CheckpointItems = new List<CheckpointItem> { checkpoint };
            return item;
        }

        /// <summary>A scroll with its viewport; the items go under the returned content.</summary>
        static T Scroll<T>(Transform parent, string name, bool horizontal, out Transform content) where T : ScrollRect
        {
            var scroll = Add<T>(parent, name);
            scroll.horizontal = horizontal;
            // The scroll moves along one axis only: the level list scrolls sideways, while the
            // checkpoint list and the bestiary list scroll up and down.
            scroll.vertical = !horizontal;
            var viewport = Panel(scroll.transform, "Viewport").rectTransform;
            scroll.viewport = viewport;
            scroll.content = Node(viewport, "Content").GetComponent<RectTransform>();
            content = scroll.content;
            return scroll;
        }

        /// <summary>The lock shown over a checkpoint that is not purchased (a prefab asset the chapter view instantiates).</summary>
        static GameObject LockPrefab()
        {
            var prefab = Resources.CreatePrefab("GUI/Prefabs/Chapter/PurchaseLock");
            prefab.AddComponent<RectTransform>();
            prefab.AddComponent<Image>();
            return prefab;
        }

        static void BuildBestiaryView(Transform root)
        {
            var view = View<BestiaryViewController>(root, "BestiaryView", true);
            var t = view.transform;
            Label(t, "Title", "BESTIARY_TITLE");

            view.Tabs = new[]
            {
                Tab(t, "Enemies", "BESTIARY_ENEMIES", () => view.OpenTab(0)),
                Tab(t, "Movies", "BESTIARY_MOVIES", () => view.OpenTab(1)),
                Tab(t, "Special", "BESTIARY_SPECIAL", () => view.OpenTab(2))
            };

            // One section with one entry: OpenTab clones both as the data needs.
            view.ScrollRect = Scroll<ScrollRect>(t, "List", false, out var list);
            var section = Node(list, "Section").AddComponent<BestiarySection>();
            section.Name = Label(section.transform, "SectionName");
            var entry = Add<BestiaryButton>(Node(section.transform, "Entries").transform, "Entry");
            entry.Icon = Add<RawImage>(entry.transform, "Icon");
            entry.ThinOutline = Panel(entry.transform, "ThinOutline").gameObject;
            // The icon is the entry's target graphic, so the button's state tint falls on the
            // icon; ThinOutline is a separate object under the entry.
            entry.targetGraphic = entry.Icon;
            section.Items = new List<BestiaryButton> { entry };
            view.Sections = new List<BestiarySection> { section };

            view.Pictures = new[]
            {
                Add<RawImage>(t, "EnemyPicture"),
                Add<RawImage>(t, "MoviePicture"),
                Add<RawImage>(t, "SpecialPicture")
            };
            view.Name = Label(t, "Name");
            view.Description = Label(t, "Description");

            var buttons = Node(Node(t, "Details").transform, "Buttons").transform;
            view.PlayButton = Btn(buttons, "Play", "BESTIARY_PLAY", null);
            view.InfoButton = Btn(buttons, "Info", "BESTIARY_INFO", null);
            Btn(t, "Back", "MENU_BACK", view.OnBack);
        }

        static ButtonPlus Tab(Transform parent, string name, string key, UnityEngine.Events.UnityAction onClick)
        {
            var image = Panel(parent, name);
            var tab = image.gameObject.AddComponent<ButtonPlus>();
            tab.targetGraphic = image;
            var label = Label(tab.transform, name + "Label", key);
            // The tint of the tab's label follows its state.
            var tint = image.gameObject.AddComponent<MultiSelectable>();
            SetField(tint, "m_TargetGraphics", new List<Graphic> { label });
            tab.onClick.AddListener(onClick);
            return tab;
        }

        static void BuildBestiaryInfoView(Transform root)
        {
            var view = View<BestiaryInfoViewController>(root, "BestiaryInfoView");
            var t = view.transform;
            view.Picture = Add<RawImage>(t, "Picture");
            view.Name = Label(t, "Name");
            view.Description = Label(t, "Description");
            Btn(t, "Back", "MENU_BACK", view.OnBack);
        }

        static void BuildCreditsView(Transform root)
        {
            var view = View<CreditsViewController>(root, "CreditsView");
            var t = view.transform;
            var viewport = Panel(t, "Viewport").transform;
            view.Container = Node(viewport, "Container").GetComponent<RectTransform>();
            Btn(t, "Back", "MENU_BACK", view.OnBack);
        }

        static void BuildSettingsView(Transform root)
        {
            var view = View<SettingsViewController>(root, "SettingsView");
            var t = view.transform;
            Label(t, "Title", "OPT_TITLE");
            view.MusicSlider = MakeSlider(t, "Music", "OPT_MUSIC", view.OnSetMusic);
            view.SoundSlider = MakeSlider(t, "Sound", "OPT_SOUND", view.OnSetSound);
            view.VoiceSlider = MakeSlider(t, "Voice", "OPT_VOICE", view.OnSetVoice);
            view.QualitySwitcher = MakeSwitcher(t, "Quality", "OPT_QUALITY", view.OnSetQuality);
            view.SubtitlesSwitcher = MakeSwitcher(t, "Subtitles", "OPT_SUBTITLES", view.OnSetSubtitles);
            view.LanguageSwitcher = MakeSwitcher(t, "Language", "OPT_LANGUAGE", view.OnSetLanguage);

            Btn(t, "Apply", "OPT_APPLY", view.OnChange);
            Btn(t, "Defaults", "OPT_DEFAULTS", view.OnDefault);
            view.RestoreButtonGameObject = Btn(t, "Restore", "OPT_RESTORE", view.OnRestore).gameObject;
            view.CreditsButtonGameObject = Btn(t, "Credits", "MENU_CREDITS", view.OnCreditsClick).gameObject;
            Btn(t, "KeyboardControls", "OPT_KEYBOARD", view.OnKeyboardControls);
            Btn(t, "GamepadControls", "OPT_GAMEPAD", view.OnGamepadControls);
            Btn(t, "Back", "MENU_BACK", view.OnBack);

            var hint = Label(t, "AHint");
            view.AHint = hint.gameObject.AddComponent<com.lordazo.shaqfu.Unity.LocalizedText>();
            view.AHint.Key = "{MENU_SELECT}";
        }

        /// <summary>
        /// One KeyBinder per key action of settings.config (the cheat keys aside), named as its param, its label showing
        /// the bound key.
        /// </summary>
        static void BuildKeyboardView(Transform root)
        {
            var view = View<KeyboardViewController>(root, "KeyboardView");
            var t = view.transform;
            Label(t, "Title", "OPT_KEYBOARD");
            var actions = new[] { "HorizontalNegative", "HorizontalPositive", "VerticalPositive", "VerticalNegative", "Attack", "SuperAttack", "PowerAttack", "Dash", "Jump", "ContextAttack" };
            // ConvertAll keeps the order of actions, so Binders[i] is the binder for actions[i],
            // and each binder's object is named after its action.
            view.Binders = System.Array.ConvertAll(actions, action =>
            {
                var image = Panel(t, action);
                var binder = image.gameObject.AddComponent<KeyBinder>();
                binder.targetGraphic = image;
                binder.label = Label(binder.transform, action + "Key");
                return binder;
            });
            Btn(t, "Back", "MENU_BACK", view.OnBack);
        }

        /// <summary>The gamepad's layout (a picture, blank here: missing art) and Back.</summary>
        static void BuildGamepadView(Transform root)
        {
            var view = View<GamepadViewController>(root, "GamepadView");
            var t = view.transform;
            Label(t, "Title", "OPT_GAMEPAD");
            Add<RawImage>(t, "Layout").texture = Resources.Load<Texture>("GUI/Textures/Settings/GamepadLayout");
            Btn(t, "Back", "MENU_BACK", view.OnBack);
        }

        static T Popup<T>(Transform root, string name) where T : ConfirmViewController
        {
            var view = View<T>(root, name, true);
            view.CaptionLabel = Label(view.transform, "Caption");
            view.TextLabel = Label(view.transform, "Text");
            return view;
        }

        /// <summary>ConfirmViewController [0]: quit, reset, exit to menu and apply defaults.</summary>
        static void BuildConfirmView(Transform root)
        {
            var view = Popup<ConfirmViewController>(root, "ConfirmView");
            Btn(view.transform, "Confirm", "CONFIRM_YES", view.OnConfirm);
            Btn(view.transform, "Discard", "CONFIRM_NO", view.OnDiscard);
        }

        /// <summary>ConfirmViewController [1]: the difficulty of a new game.</summary>
        static void BuildDifficultyView(Transform root)
        {
            var view = Popup<DifficultyViewController>(root, "DifficultyView");
            view.DifficultySwitcher = MakeSwitcher(view.transform, "Difficulty", null, view.OnSetDifficulty);
            Btn(view.transform, "Confirm", "CONFIRM_YES", view.OnConfirm);
            Btn(view.transform, "Discard", "MENU_BACK", view.OnDiscard);
        }

        /// <summary>
        /// ConfirmViewController [2]: the rate-us popup, answered in its int form (1 rates now, 2 never asks again, 0
        /// asks again later).
        /// </summary>
        static void BuildRateView(Transform root)
        {
            var view = Popup<ConfirmViewController>(root, "RateView");
            Btn(view.transform, "Rate", "RATE_NOW", () => view.OnResult(1));
            Btn(view.transform, "Later", "RATE_LATER", () => view.OnResult(0));
            Btn(view.transform, "Never", "RATE_NEVER", () => view.OnResult(2));
        }

        /// <summary>
        /// ConfirmViewController [3]: the unlock popup. Its Buy button asks the store for "unlock_levels"; the popup
        /// closes with true when the purchase completes and with false when it fails.
        /// </summary>
        static void BuildUnlockView(Transform root)
        {
            var view = Popup<ConfirmViewController>(root, "UnlockView");
            var buy = Btn(view.transform, "Buy", "UNLOCK_BUY", null);
            var iap = buy.gameObject.AddComponent<IAPButton>();
            iap.productId = "unlock_levels";
            iap.onPurchaseComplete.AddListener(product => view.OnConfirm());
            iap.onPurchaseFailed.AddListener((product, reason) => view.OnDiscard());
            buy.onClick.AddListener(iap.PurchaseProduct);
            Btn(view.transform, "Cancel", "MENU_BACK", view.OnDiscard);
        }

        /// <summary>The store listener that records a completed "unlock_levels" purchase in the profile.</summary>
        static void BuildPurchaseListener(Transform root)
        {
            var go = Node(root, "IAPManager");
            var listener = go.AddComponent<IAPManager>();
            // The canvas itself is kept across scenes.
            listener.dontDestroyOnLoad = false;
            // The listener's own PurchaseCompleted and PurchaseFailed methods are hooked to its
            // events here in code.
            listener.onPurchaseComplete.AddListener(listener.PurchaseCompleted);
            listener.onPurchaseFailed.AddListener(listener.PurchaseFailed);
        }
    }
}
