// Level 1's own content through the Player: its first zone locks the tutorial's buttons until the waves unlock them,
// shows the waves' hints, counts the slays, shouts, cheers the player and unlocks a gallery entry; on the way to the
// second zone its checkpoint unlocks chapter 2, the zone plays a cutscene, and its shaman revives the guards beaten there.
using System.IO;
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
			Assert.Contains("CutsceneHint: The guard comes closer.", PlayerJobs.Views());
			PlayerJobs.Run("wait 3");
			Assert.Contains("Player: audio Level0Theme plays", output.ToString());

			// Both guards beaten, the shaman comes in and raises them.
			for (int i = 0; i < 30 && !output.ToString().Contains("Shaman"); i++) PlayerJobs.Run("key A 30");
			string fight = output.ToString();
			int down = Regex.Match(fight, @"Brawler \([^)]*\) health 0 \| Brawler \([^)]*\) health 0 \| Crate").Index;
			Assert.True(down > 0);
			Assert.Matches(@"Brawler \([^)]*\) health 30 \| Brawler \([^)]*\) health 30 \| Crate \([^)]*\) health 10 \| Shaman", fight.Substring(down));
		}
	}
}
