// Level 1's own content through the Player: its first zone locks the tutorial's buttons until the waves unlock them,
// shows the waves' hints, counts the slays, shouts, cheers the player and unlocks a gallery entry; its second zone
// plays a cutscene, and its shaman revives the guards beaten there.
using System.IO;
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
	}
}
