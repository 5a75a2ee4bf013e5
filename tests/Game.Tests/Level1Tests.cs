// Level 1's own content through the Player: its first zone locks the tutorial's buttons until the waves unlock them,
// shows the waves' hints, counts the slays, shouts, cheers the player and unlocks a gallery entry; on the way to the
// second zone its checkpoint unlocks chapter 2, the zone plays a cutscene, and its shaman revives the guards beaten there;
// a crate breaks and comes back; the third zone plays a movie, spikes fall on the player, and the beaten boss wins the level.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using com.lordazo.shaqfu.Core;
using Xunit;

namespace Tests
{
	public class Level1Tests
	{
		[Fact]
		public void TheFirstZoneLocksTheTutorialButtonsShowsHintsAndCountsTheSlays()
		{
			var output = new StringWriter();
			PlayerJobs.Boot(null, output);
			PlayerJobs.ToLevel1();
			// Walked toward the camera, the player stops at the level's front wall, and can still walk right into the zone.
			PlayerJobs.Run("hold DownArrow", "wait 3", "release DownArrow");
			Assert.Matches(@"Shaq \([\d.]+, 0, -(2\.\d|3\.[0-4])\) health 100$", output.ToString().Split('\n').Last(l => l.StartsWith("Fight:")));
			PlayerJobs.Run("hold RightArrow", "wait 2");
			string zone = PlayerJobs.Views();
			Assert.Contains("SlayProgress: (0/2)", zone);
			Assert.Contains("[Attack] [Jump] [Pause]", zone);
			Assert.Contains("Player: audio L1Cheer plays", output.ToString());
			Assert.True(ShaqFuGame.Instance.Profile.WasCharacterUnlocked("Enemy2"));
			PlayerJobs.Run("wait 2", "release RightArrow");
			Assert.Contains("HintTextAfter:  to strike.", PlayerJobs.Views());

			PlayerJobs.RunUntil("key A", "SlayProgress: (1/2)");
			PlayerJobs.RunUntil("wait 1", "HintText: Power attack and dash are yours now.", 5);
			Assert.Contains("[Attack] [Jump] [PowerAttack] [Dash] [Pause]", PlayerJobs.Views());
			PlayerJobs.RunUntil("key A", "SlayProgress: (2/2)");
			Assert.Contains("Player: audio L1Shout plays", output.ToString());
		}

		[Fact]
		public void TheSecondZonesCheckpointCutsceneAndShamanWhoRevivesTheGuards()
		{
			var output = new StringWriter();
			PlayerJobs.Boot(null, output);
			PlayerJobs.ToLevel1();
			PlayerJobs.Run("hold RightArrow", "wait 4", "release RightArrow");
			PlayerJobs.RunUntil("key A", "SlayProgress: (2/2)");
			PlayerJobs.Run("wait 3", "hold RightArrow", "wait 7", "release RightArrow");
			Assert.Contains("RightText: Turn back while you can.", PlayerJobs.Views());
			Assert.True(ShaqFuGame.Instance.Profile.IsChapterUnlocked(1, 2));
			PlayerJobs.Run("key Space");
			Assert.Contains("LeftText: Make me.", PlayerJobs.Views());
			PlayerJobs.Run("key Space");
			Assert.Contains("CutsceneHint: The guard comes closer.", output.ToString());
			PlayerJobs.Run("wait 3");
			Assert.Contains("Player: audio Level0Theme plays", output.ToString());
			// The cutscene over, the HUD is back while the guards fight, and Escape pauses.
			Assert.Contains("== SessionViewController (SessionView) <- input", PlayerJobs.Views());
			PlayerJobs.Run("key Escape");
			Assert.Contains("== PauseViewController (PauseView) <- input", PlayerJobs.Views());
			PlayerJobs.Run("key Escape");

			// Both guards beaten, the shaman comes in and raises them.
			for (int i = 0; i < 30 && !output.ToString().Contains("Shaman"); i++) PlayerJobs.Run("key A 30");
			string fight = output.ToString();
			int down = Regex.Match(fight, @"Brawler \([^)]*\) health 0 \| Brawler \([^)]*\) health 0 \| Crate").Index;
			Assert.True(down > 0);
			Assert.Matches(@"Brawler \([^)]*\) health 30 \| Brawler \([^)]*\) health 30 \| Crate", fight.Substring(down));
			Assert.Contains("Shaman", fight.Substring(down));
		}

		/// <summary>Level 1 played by combos through its first two zones to the crate on the way to the third.</summary>
		static StringWriter ToTheCrate()
		{
			var output = new StringWriter();
			PlayerJobs.Boot(null, output);
			PlayerJobs.ToLevel1();
			PlayerJobs.Run("hold RightArrow", "wait 4", "release RightArrow");
			PlayerJobs.RunUntil("key A 30", "SlayProgress: (2/2)");
			PlayerJobs.Run("wait 3", "hold RightArrow", "wait 7", "release RightArrow", "key Space", "key Space", "wait 3");
			for (int i = 0; i < 60 && !Regex.IsMatch(output.ToString(), @"Brawler \([^)]*\) health 0 \| Brawler \([^)]*\) health 0 \| Crate[^\n]*Shaman \([^)]*\) health 0"); i++) PlayerJobs.Run("key RightArrow 5", "key A 30");
			PlayerJobs.Run("hold RightArrow", "wait 3", "release RightArrow");
			return output;
		}

		[Fact]
		public void TheThirdZonesMovieDialogueBossAndTheSpikesThatFallOnThePlayer()
		{
			StringWriter output = ToTheCrate();
			PlayerJobs.Run("key A 30", "key A 30", "key A 30", "hold RightArrow", "wait 8", "release RightArrow");
			Assert.Contains("Subtitles: The boss waits on the rooftop.", output.ToString());
			int zone = output.ToString().Length;
			PlayerJobs.Run("wait 3");
			Assert.Contains("RightText: Boss! Get him!", PlayerJobs.Views());
			Assert.Contains("L1Boss", output.ToString().Substring(zone));
			// A spike (5 points: the fighters strike for 10) falls where the player stands after its sign.
			PlayerJobs.Run("key Space", "key Space", "key Space", "wait 2");
			Assert.Matches(@"Shaq \([^)]*\) health 95 \| L1Boss", output.ToString().Substring(zone));
		}

		[Fact]
		public void TheCrateBreaksAndComesBackAndTheBeatenBossWinsTheLevelWithItsRowsAndChapters()
		{
			StringWriter output = ToTheCrate();
			PlayerJobs.Run("key A 30", "key A 30", "key A 30");
			int broken = output.ToString().IndexOf("Crate (40, 0, 0) health 0");
			Assert.True(broken > 0);
			PlayerJobs.Run("wait 8");
			Assert.Contains("Crate (40, 0, 0) health 10", output.ToString().Substring(broken));

			// Broken again on the way; two super attacks on the boss, then combos until the win's cutscene and view.
			PlayerJobs.Run("key A 30", "key A 30", "key A 30", "hold RightArrow", "wait 8", "release RightArrow", "wait 3", "key Space", "key Space", "key Space", "wait 2", "key D", "key D");
			PlayerJobs.RunUntil("key A 30", "(WinView)", 60);
			// The rate prompt comes up over the win view by chance (UnityEngine.Random) after the first win.
			PlayerJobs.Run("wait 3");
			if (PlayerJobs.Views().Contains("[Later]")) PlayerJobs.Run("click Later");
			string win = PlayerJobs.Views();
			// The crate counts three times: twice broken by strikes, once more by the win's killAll once it is back.
			Assert.Contains("ObjectsValue: 3", win);
			Assert.Contains("KilledValue: 9", win);
			Assert.Contains("EnergyValue: 100", win);
			Assert.Matches(@"SpheresValue: [1-9]", win);
			// The combos' strikes count: a streak of three or more strikes scores, and the longest is kept.
			Assert.Matches(@"ComboValue: [1-9]", win);
			Assert.Matches(@"LongStrikeValue: ([3-9]|\d\d)", win);

			// Select level then shows the names of the chapters reached (a locked chapter's name is hidden).
			PlayerJobs.Run("click MainMenu", "wait 3", "click SelectLevel");
			Assert.Contains("Name: Intro\n   Name: Chapter 1\n   Name: Chapter 2\n   Caption: Level 2", PlayerJobs.Views());
		}
	}
}
