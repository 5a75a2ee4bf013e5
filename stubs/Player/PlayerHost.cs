// The Player's frame loop and typed input (the part of the Unity player that feeds keys, buttons and clicks to the game).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using com.lordazo.shaqfu.GUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public static class PlayerHost
    {
        /// <summary>Frames run after each typed line (one second of game time).</summary>
        public const int SettleFrames = 60;

        static string lastView = "";
        static string lastMode;

        public static TextWriter Output = Console.Out;

        /// <summary>Registers the scenes and prefabs and loads the first scene, as the player does at launch.</summary>
        public static void Start()
        {
            PlayerLoop.Reset();
            lastView = "";
            lastMode = null;
            SceneManager.SceneBuilder = name =>
            {
                Output.WriteLine("Player: scene " + name);
                Scenes.Build(name);
            };
            SceneManager.BuildSettingsScenes.Clear();
            SceneManager.BuildSettingsScenes.AddRange(new[] { "Loader", "Main", "EmptyMain" });
            GuiBuilder.RegisterPrefabs();
            Speakers.Register();
            SceneManager.LoadScene("Loader");
            Frames(3 * SettleFrames);
        }

        public static void Run(TextReader input)
        {
            string line;
            while (!Application.quitRequested && (line = input.ReadLine()) != null)
            {
                Execute(line);
            }
            if (!Application.quitRequested)
            {
                Application.Quit();
            }
            Output.WriteLine("Player: quit.");
        }

        /// <summary>Runs frames, printing the active view whenever it changes; stops when the application quits.</summary>
        public static void Frames(int count)
        {
            for (int i = 0; i < count && !Application.quitRequested; i++)
            {
                PlayerLoop.RunFrame();
                Canvas.ForceUpdateCanvases();
                PrintViewIfChanged();
                FightView.PrintIfChanged(Output);
                MachinesView.PrintIfChanged(Output);
            }
        }

        /// <summary>One typed line: a command and its arguments. Returns false when it is not understood.</summary>
        public static bool Execute(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                Frames(SettleFrames);
                return true;
            }
            string cmd = parts[0].ToLowerInvariant();
            string arg = parts.Length > 1 ? parts[1] : null;
            string value = parts.Length > 2 ? parts[2] : null;
            KeyCode key;
            switch (cmd)
            {
                case "key":
                    int after = 0;
                    if (!TryKey(arg, out key)) return Fail("no such key: " + arg);
                    if (value != null && !int.TryParse(value, out after)) return Fail("key KEY [FRAMES]");
                    Input.SetKey(key, true);
                    Frames(1);
                    Input.SetKey(key, false);
                    if (value != null)
                    {
                        // A quick press: only the frames given run after it (a combo's strikes follow each other fast).
                        Frames(after);
                        return true;
                    }
                    break;
                case "hold":
                case "release":
                    if (!TryKey(arg, out key)) return Fail("no such key: " + arg);
                    Input.SetKey(key, cmd == "hold");
                    break;
                case "button":
                    if (arg == null) return Fail("button NAME");
                    string button = value == null ? arg : arg + " " + value;
                    Input.SetButton(button, true);
                    Frames(1);
                    Input.SetButton(button, false);
                    break;
                case "axis":
                    float axis;
                    if (arg == null || !float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out axis)) return Fail("axis NAME VALUE");
                    Input.SetAxis(arg, axis);
                    break;
                case "click":
                    int nth = 1;
                    if ((value != null && !int.TryParse(value, out nth)) || !Click(arg, nth)) return Fail("nothing to click named " + arg + (value != null ? " " + value : ""));
                    break;
                case "set":
                    if (!Set(arg, value)) return Fail("nothing to set named " + arg);
                    break;
                case "frames":
                    int n;
                    if (!int.TryParse(arg, out n)) return Fail("frames N");
                    Frames(n);
                    return true;
                case "wait":
                    float seconds;
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) return Fail("wait SECONDS");
                    Frames((int)(seconds / PlayerLoop.FrameStep));
                    return true;
                case "view":
                    Output.Write(DescribeViews());
                    return true;
                case "quit":
                    Application.Quit();
                    return true;
                case "help":
                    Output.WriteLine("commands: key KEY [FRAMES] | hold KEY | release KEY | button NAME | axis NAME VALUE | click NAME [N] | set NAME VALUE | frames N | wait SECONDS | view | quit");
                    Output.WriteLine("  (keys are Unity KeyCode names: Space, Return, Escape, Tab, LeftArrow, A ...; one second of game time runs after each line)");
                    return true;
                default:
                    return Fail("unknown command: " + cmd + " (type 'help')");
            }
            Frames(SettleFrames);
            return true;
        }

        static bool Fail(string message)
        {
            Output.WriteLine("Player: " + message);
            return false;
        }

        static bool TryKey(string name, out KeyCode key)
        {
            key = KeyCode.None;
            return name != null && Enum.TryParse(name, true, out key);
        }

        /// <summary>
        /// The active object with this name that takes clicks (the n-th of that name, from 1) in the view on top: as on a
        /// screen, the view drawn last covers the views under it.
        /// </summary>
        static GameObject FindClickable(string name, int nth = 1)
        {
            if (name == null) return null;
            var candidates = UnityEngine.Object.FindObjectsOfType<Selectable>()
                .Where(s => s.gameObject.activeInHierarchy && string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase))
                .Select(s => s.gameObject).ToList();
            var top = ActiveViews().LastOrDefault();
            if (top != null)
            {
                candidates = candidates.Where(c => c.transform.IsChildOf(top.transform)).ToList();
            }
            return nth <= candidates.Count ? candidates[nth - 1] : null;
        }

        /// <summary>A mouse click: pointer down (which selects), up, then click.</summary>
        public static bool Click(string name, int nth = 1)
        {
            GameObject target = FindClickable(name, nth);
            if (target == null) return false;
            var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
            // Unlike the Unity player, no raycast picks the target. The events go straight to the
            // named object, so one covered by another object in the same view still receives them.
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler);
            return true;
        }

        /// <summary>Sets a slider's value, a toggle's state or a switcher's index, as dragging or stepping it would.</summary>
        public static bool Set(string name, string value)
        {
            GameObject target = FindClickable(name);
            if (target == null || value == null) return false;
            var slider = target.GetComponent<Slider>();
            if (slider != null)
            {
                slider.value = float.Parse(value, CultureInfo.InvariantCulture);
                return true;
            }
            var toggle = target.GetComponent<Toggle>();
            if (toggle != null)
            {
                toggle.isOn = bool.Parse(value);
                return true;
            }
            var switcher = target.GetComponent<Switcher>();
            if (switcher != null)
            {
                switcher.value = int.Parse(value, CultureInfo.InvariantCulture);
                return true;
            }
            return false;
        }

        static IEnumerable<MonoBehaviour> ActiveViews()
        {
            var gui = GameObject.FindGameObjectWithTag("GUISystem");
            var views = new List<MonoBehaviour>();
            if (gui != null)
            {
                // A view whose canvases are all off is hidden (the session view hides so).
                views.AddRange(gui.GetComponentsInChildren<BaseViewController>(false).Where(v =>
                {
                    var canvases = v.GetComponentsInChildren<Canvas>(false);
                    return canvases.Length == 0 || canvases.Any(c => c.enabled);
                }));
            }
            views.AddRange(UnityEngine.Object.FindObjectsOfType<Loader>().Where(l => l.gameObject.activeInHierarchy));
            return views;
        }

        /// <summary>The views on screen, each with its texts and the names of what can be clicked.</summary>
        public static string DescribeViews()
        {
            var sb = new StringBuilder();
            var game = com.lordazo.shaqfu.Core.ShaqFuGame.Instance;
            var hud = game != null && game.CurrentGameMode != null ? game.CurrentGameMode.HUDManager as UIHudManager : null;
            foreach (var view in ActiveViews())
            {
                sb.Append("== ").Append(view.GetType().Name).Append(" (").Append(view.name).Append(")");
                sb.AppendLine(hud != null && hud.activeViewController == view ? " <- input" : "");
                foreach (var text in view.GetComponentsInChildren<Text>(false))
                {
                    if (!string.IsNullOrEmpty(text.text))
                    {
                        sb.Append("   ").Append(text.name).Append(": ").AppendLine(text.text.Replace("\n", " / "));
                    }
                }
                foreach (var slider in view.GetComponentsInChildren<Slider>(false))
                {
                    sb.Append("   ").Append(slider.name).Append(" = ").AppendLine(slider.value.ToString("0.##", CultureInfo.InvariantCulture));
                }
                foreach (var toggle in view.GetComponentsInChildren<Toggle>(false))
                {
                    sb.Append("   ").Append(toggle.name).Append(" = ").AppendLine(toggle.isOn ? "on" : "off");
                }
                var clickable = view.GetComponentsInChildren<Selectable>(false).Where(s => s.IsInteractable()).Select(s => s.name).Distinct().ToArray();
                if (clickable.Length > 0)
                {
                    sb.Append("   [").Append(string.Join("] [", clickable)).AppendLine("]");
                }
            }
            return sb.ToString();
        }

        static void PrintViewIfChanged()
        {
            var game = com.lordazo.shaqfu.Core.ShaqFuGame.Instance;
            string mode = game != null && game.CurrentGameMode != null ? game.CurrentGameMode.GetType().Name : null;
            if (mode != lastMode)
            {
                lastMode = mode;
                Output.WriteLine("Player: game mode " + (mode ?? "none"));
            }
            string view = DescribeViews();
            if (view != lastView)
            {
                lastView = view;
                Output.Write(view.Length > 0 ? view : "== (no view)\n");
            }
        }
    }
}
