// Shared start for the jobs that run from the Player: a fresh save folder, then the Player's own boot.
using System;
using System.IO;
using System.Reflection;
using com.lordazo.DRAROLOR.RIS;
using com.lordazo.DRAROLOR.RMS;
using com.lordazo.shaqfu.Managers;
using Player;
using Xunit;

namespace Tests
{
	public static class PlayerJobs
	{
		public static string SaveFolder { get; private set; }

		/// <summary>Boots through the Player's scenes and frame loop with an empty save folder (or the given one) and passes the loader.</summary>
		public static void Boot(string saveFolder = null, TextWriter output = null)
		{
			Start(saveFolder, output);
			Run("key Space");
		}

		/// <summary>Boots to the loader's "press any key", printing to the output given (or nowhere).</summary>
		public static void Start(string saveFolder = null, TextWriter output = null)
		{
			SaveFolder = saveFolder ?? Path.Combine(Path.GetTempPath(), "shaqfu-test-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", SaveFolder);
			PlayerHost.Output = output ?? TextWriter.Null;
			// A new process starts with fresh session singletons; a test may have left a level without leaving its mode.
			ZoneManager.Instance.FullClear();
			SlotManager.Instance.Clear();
			FreshResourceManager();
			SaveManager.Instance.CurrentSave = null;
			// A level left running keeps its HUD's language handler, which a new process has not.
			com.lordazo.shaqfu.Core.Localization.OnChangeLanguage = null;
			typeof(InputManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			PlayerHost.Start();
		}

		/// <summary>The resource cache of a new process: the next ResourceManager.Instance is a new one.</summary>
		public static void FreshResourceManager()
		{
			typeof(ResourceManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}

		/// <summary>Typed lines, as a user gives them to the Player.</summary>
		public static void Run(params string[] lines)
		{
			foreach (string line in lines)
			{
				if (!PlayerHost.Execute(line))
				{
					throw new InvalidOperationException("the Player refused: " + line);
				}
			}
		}

		public static string Views()
		{
			return PlayerHost.DescribeViews();
		}

		/// <summary>A new game from the menu, past the loading screen and the intro movie, to the prologue's play.</summary>
		public static void NewGameToPrologue()
		{
			Run("click NewGame", "click Confirm");
			WaitFor(AnyKeyPrompt);
			Run("key Space");
			WaitFor("== MovieViewController (MovieView) <- input");
			Run("key Space");
		}

		/// <summary>A new game, the prologue won by beating its thug, to the win view (past the rate popup).</summary>
		public static void WinPrologue()
		{
			NewGameToFight();
			RunUntil("key A", "== ConfirmViewController (RateView) <- input");
			Run("click Later");
			WaitFor("[Continue] [Restart] [MainMenu]");
		}

		/// <summary>The prologue won by fighting, Continue, Level 1 in play (the game's random numbers seeded before its first frame).</summary>
		public static void ToLevel1()
		{
			WinPrologue();
			Run("click Continue");
			WaitFor(AnyKeyPrompt);
			UnityEngine.Random.InitState(1);
			Run("key Return");
		}

		/// <summary>From a new game to the prologue's fight: the wave's dialogue skipped, the player turned to the thug that walks in.</summary>
		public static void NewGameToFight()
		{
			NewGameToPrologue();
			WaitFor("== DialogueViewController (DialogueView) <- input");
			// The game seeds its random numbers (the thug's choices) from the clock; a test's fight is the same each run.
			UnityEngine.Random.InitState(1);
			Run("click Skip", "hold RightArrow", "frames 3", "release RightArrow", "wait 2");
		}

		/// <summary>Types the line until the views show the text (at most count times).</summary>
		public static void RunUntil(string line, string text, int count = 40)
		{
			for (int i = 0; i < count && !Views().Contains(text); i++)
			{
				Run(line);
			}
			Assert.Contains(text, Views());
		}

		public const string AnyKeyPrompt = "HintText: Press <color=#FFFFFF>any key</color> to continue";

		/// <summary>Runs frames until the views show the text (the level's loading spreads its work over frames by the wall clock).</summary>
		public static void WaitFor(string text)
		{
			for (int frame = 0; frame < 1200 && !Views().Contains(text); frame++)
			{
				PlayerHost.Frames(1);
			}
			if (!Views().Contains(text))
			{
				throw new InvalidOperationException("never shown: " + text);
			}
		}

		/// <summary>The profile as saved in the save folder.</summary>
		public static string SavedProfile()
		{
			return File.ReadAllText(Path.Combine(SaveFolder, "Profile.xml"));
		}
	}
}
