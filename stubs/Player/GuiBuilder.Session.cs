// The Player's part: the in-game screens of the GUISystem canvas (HUD, pause, dialogue, cutscene, win, lose, movie, loading).
using System.Collections.Generic;
using CnControls;
using com.lordazo.shaqfu.GUI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Player
{
    public static partial class GuiBuilder
    {
        /// <summary>
        /// The HUD: HudCanvases [0] the energy bar, points, hints and dance, [1] the prompts over the scene, [2] the MobileControl.
        /// Hide only disables these canvases, so once shown the view stays active.
        /// </summary>
        static void BuildSessionView(Transform root)
        {
            var view = View<SessionViewController>(root, "SessionView");
            var t = view.transform;

            var hud = Add<Canvas>(t, "HudCanvas");
            var context = Add<Canvas>(t, "ContextCanvas");
            var mobile = Add<Canvas>(t, "MobileCanvas");
            view.HudCanvases = new[] { hud, context, mobile };

            var h = hud.transform;
            view.HudAnimator = hud.gameObject.AddComponent<Animator>();
            view.EnergyBar = BuildEnergyBar(h);
            var points = Node(h, "PointsPanel");
            points.AddComponent<Animator>();
            view.GamePoints = Label(points.transform, "GamePoints");
            view.HitAlert = new[]
            {
                Label(Node(h, "HitAlertPanel0", false).transform, "HitAlert0"),
                Label(Node(h, "HitAlertPanel1", false).transform, "HitAlert1")
            };
            view.hintTexts = BuildHintPanel(h);
            // The alerts are keyed by the data's alert names, which no data here gives.
            view.alerts = new SessionViewController.AlertItem[0];
            view.danceViewControllers = new[] { BuildDance(h, "PlayerDance"), BuildDance(h, "EnemyDance") };

            var c = context.transform;
            // One pooled prompt per list; the view clones the first action prompt when all are busy.
            view.contextActionContainers = new List<ContextActionContainer> { Action(c, "ContextAction", "ContextActionLabel", false, true) };
            view.contextPowerContainers = new List<ContextActionContainer> { Action(c, "ContextPower", "ContextPowerLabel", false, true) };
            view.contextActionFastAttack = Action(c, "FastAttack", "FastAttackLabel", false, true).gameObject;
            view.specialMoveGameObject = Action(c, "SpecialMove", "SpecialMoveLabel", false, true).gameObject;
            view.Arrow = Panel(c, "Arrow", false).gameObject;
            view.Arrow.AddComponent<Animator>();

            BuildMobileControl(mobile.gameObject);
        }

        /// <summary>Ten segments (SessionHUDManager.TOTAL_ENERGY_AMOUNT), each lit through its own Animator.</summary>
        static EnergyBar BuildEnergyBar(Transform parent)
        {
            var bar = Add<EnergyBar>(parent, "EnergyBar");
            var segments = new List<Graphic>();
            for (var i = 0; i < 10; i++)
            {
                var segment = Panel(bar.transform, "Segment" + i);
                segment.gameObject.AddComponent<Animator>();
                segments.Add(segment);
            }
            SetField(bar, "_targetGraphics", segments);
            return bar;
        }

        /// <summary>
        /// The hint bubble, hintTexts [0..7]: [0] the text, [1] the first action prompt's label, [2] the text after it,
        /// [3]-[5] the labels of the three prompts in the slash group, [6] a second prompt's label, [7] the closing text.
        /// </summary>
        static Text[] BuildHintPanel(Transform parent)
        {
            var panel = Node(parent, "HintPanel", false).transform;
            var texts = new Text[8];
            texts[0] = Label(panel, "HintText");
            texts[1] = GetLabel(Action(panel, "HintAction", "HintActionLabel"));
            var group = Node(panel, "HintActionGroup", false).transform;
            texts[3] = GetLabel(Action(group, "HintAction1", "HintAction1Label"));
            texts[4] = GetLabel(Action(group, "HintAction2", "HintAction2Label"));
            texts[5] = GetLabel(Action(group, "HintAction3", "HintAction3Label"));
            texts[2] = Label(panel, "HintTextAfter");
            texts[6] = GetLabel(Action(panel, "HintSecondAction", "HintSecondActionLabel"));
            texts[7] = Label(panel, "HintTextEnd");
            return texts;
        }

        static Text GetLabel(ContextActionContainer container)
        {
            return container.transform.GetChild(0).GetComponent<Text>();
        }

        /// <summary>A dance track: the button pool (entry 0 the template), the back and splash animators and the points.</summary>
        static DanceViewController BuildDance(Transform parent, string name)
        {
            var dance = Add<DanceViewController>(parent, name, false);
            var t = dance.transform;
            var back = Panel(t, "DanceBack").gameObject.AddComponent<Animator>();
            var splash = Panel(t, "Splash").gameObject.AddComponent<Animator>();
            var pool = Node(t, "DanceButtons").transform;
            var template = Node(pool, "DanceButton");
            template.AddComponent<Animator>();
            var button = Panel(template.transform, "Button");
            button.rectTransform.sizeDelta = new Vector2(128f, 128f);
            var container = template.AddComponent<ContextActionContainer>();
            SetField(container, "Label", Label(template.transform, "DanceButtonLabel"));
            SetField(dance, "_buttonPool", new List<GameObject> { template });
            SetField(dance, "_back", back);
            SetField(dance, "_splash", splash);
            dance.points = Label(t, name + "Points");
            return dance;
        }

        static void BuildMobileControl(GameObject go)
        {
            go.AddComponent<Animator>();
            var control = go.AddComponent<MobileControl>();
            var t = go.transform;
            control.Joystick = Add<SimpleJoystick>(t, "Joystick");
            // The touch buttons fed the input through the touch pad, which the typed input replaces; only Pause has a
            // handler in the view.
            control.AttackButton = Btn(t, "Attack", null, null);
            control.JumpButton = Btn(t, "Jump", null, null);
            control.SuperAttackButton = Btn(t, "SuperAttack", null, null);
            control.SuperAttackCount = Label(control.SuperAttackButton.transform, "SuperAttackCount");
            control.PowerAttackButton = Btn(t, "PowerAttack", null, null);
            control.DashButton = Btn(t, "Dash", null, null);
            control.DashCount = Label(control.DashButton.transform, "DashCount");
            control.PauseButton = Btn(t, "Pause", null, control.Pause);
            control.ContextButton = Btn(t, "Context", null, null);
            control.BossName = Label(t, "BossName");
            control.ScoreCount = Label(t, "ScoreCount");
            control.KickCount = Label(t, "KickCount");
            control.PointsCount = Label(t, "PointsCount");
            control.Hint = Label(t, "Subtitle");
            control.SlayCount = new[] { Label(t, "SlayTotal"), Label(t, "SlayProgress") };
        }

        static void BuildPauseView(Transform root)
        {
            var view = View<PauseViewController>(root, "PauseView");
            var t = view.transform;
            Label(t, "Title", "PAUSE_TITLE");
            Btn(t, "Resume", "PAUSE_RESUME", view.OnResumeClick);
            Btn(t, "Restart", "PAUSE_RESTART", view.OnRestartClick);
            Btn(t, "Settings", "MENU_SETTINGS", view.OnSettingsClick);
            Btn(t, "MainMenu", "PAUSE_MAIN_MENU", view.OnMainMenuClick);
        }

        /// <summary>Sides [0] left and [1] right, each with its portrait, speaker name and line.</summary>
        static void BuildDialogueView(Transform root)
        {
            var view = View<DialogueViewController>(root, "DialogueView");
            var t = view.transform;
            var left = Panel(t, "LeftSide").transform;
            var right = Panel(t, "RightSide").transform;
            view.Sides = new[] { left.gameObject, right.gameObject };
            view.Icon = new[] { Add<RawImage>(left, "LeftIcon"), Add<RawImage>(right, "RightIcon") };
            view.Name = new[] { Label(left, "LeftName"), Label(right, "RightName") };
            view.Text = new[] { Label(left, "LeftText"), Label(right, "RightText") };
            Btn(t, "Skip", "DIALOGUE_SKIP", view.OnResumeClick);
        }

        static void BuildCutsceneView(Transform root)
        {
            var view = View<CutsceneViewController>(root, "CutsceneView");
            var t = view.transform;
            var stripes = Panel(t, "Stripes", false).gameObject;
            stripes.AddComponent<Animator>();
            view.stripes = stripes;
            view.hintText = Label(Panel(t, "CutsceneHintPanel", false).transform, "CutsceneHint");
            view.alerts = new SessionViewController.AlertItem[0];
        }

        /// <summary>
        /// The rows under "Points" are shown one by one as they are counted; each row holds a value and a score label.
        /// The total and the time stay outside it.
        /// </summary>
        static void BuildWinView(Transform root)
        {
            var view = View<WinViewController>(root, "WinView");
            var t = view.transform;
            view.Back = Add<RawImage>(t, "Background");
            Label(t, "Title", "LVL_CMPLT_TITLE");
            var time = Node(t, "TimeRow").transform;
            Label(time, "TimeCaption", "LVL_CMPLT_TIME");
            view.TimeLabel = Label(time, "Time");

            var rows = Node(t, "Points").transform;
            view.KilledValueLabel = Row(rows, "Killed", "LVL_CMPLT_KILLED", out view.KilledScoreLabel);
            view.ObjectValueLabel = Row(rows, "Objects", "LVL_CMPLT_OBJECTS", out view.ObjectScoreLabel);
            view.ComboValueLabel = Row(rows, "Combo", "LVL_CMPLT_COMBO", out view.ComboScoreLabel);
            view.LongStrikeValueLabel = Row(rows, "LongStrike", "LVL_CMPLT_LONG_STRIKE", out view.LongStrikeScoreLabel);
            view.SphereValueLabel = Row(rows, "Spheres", "LVL_CMPLT_SPHERES", out view.SphereScoreLabel);
            view.TotalDamageValueLabel = Row(rows, "Damage", "LVL_CMPLT_DAMAGE", out view.TotalDamageScoreLabel);
            view.TotalEnergyValueLabel = Row(rows, "Energy", "LVL_CMPLT_ENERGY", out view.TotalEnergyScoreLabel);

            var total = Node(t, "TotalRow").transform;
            Label(total, "TotalCaption", "LVL_CMPLT_TOTAL");
            view.ScoreLabel = Label(total, "Total");

            var buttons = Node(t, "Buttons");
            view.ButtonsContainer = buttons;
            Btn(buttons.transform, "Continue", "LVL_CMPLT_CONTINUE", view.OnContinueClick);
            Btn(buttons.transform, "Restart", "PAUSE_RESTART", view.OnRestartClick);
            Btn(buttons.transform, "MainMenu", "PAUSE_MAIN_MENU", view.OnExitClick);
        }

        static Text Row(Transform rows, string name, string key, out Text score)
        {
            var row = Node(rows, name + "Row").transform;
            Label(row, name + "Caption", key);
            var value = Label(row, name + "Value");
            score = Label(row, name + "Score");
            return value;
        }

        static void BuildLoseView(Transform root)
        {
            var view = View<LoseViewController>(root, "LoseView");
            var t = view.transform;
            view.Back = Add<RawImage>(t, "Background");
            Label(t, "Title", "LVL_FAIL_TITLE");
            view.HintLabel = Label(t, "Hint");
            Btn(t, "Retry", "LVL_FAIL_RETRY", view.OnLoadCheckpointClick);
            Btn(t, "MainMenu", "PAUSE_MAIN_MENU", view.OnMainMenuClick);
        }

        /// <summary>The view's own Image is the fade overlay; the subtitle panel is hidden while there is no line.</summary>
        static void BuildMovieView(Transform root)
        {
            var view = View<MovieViewController>(root, "MovieView");
            var t = view.transform;
            view.gameObject.AddComponent<Image>().color = Color.clear;
            view.MovieImage = Add<RawImage>(t, "MovieImage");
            view.MovieImage.color = Color.clear;
            view.Player = Add<VideoPlayer>(t, "Video");
            view.Player.playOnAwake = false;
            view.Subtitles = Label(Panel(t, "SubtitlesPanel", false).transform, "Subtitles");
        }

        /// <summary>HintLabels [0] the text, [1] the action prompt's label, [2] the text after it.</summary>
        static void BuildLoadingView(Transform root)
        {
            var view = View<LoadingViewController>(root, "LoadingView");
            var t = view.transform;
            view.Back = Add<RawImage>(t, "Background");
            view.Progress = Panel(Panel(t, "ProgressBar").transform, "Progress");
            var hint = Node(t, "Hint").transform;
            view.HintLabels = new[]
            {
                Label(hint, "HintText"),
                GetLabel(Action(hint, "HintAction", "HintActionLabel")),
                Label(hint, "HintTextAfter")
            };
        }
    }
}
