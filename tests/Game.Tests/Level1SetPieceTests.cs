// Level 1's set pieces through the Player: the brawler of the first zone is grabbed (E held) and thrown, which starts the
// special-move presses: each prompt missed hurts the player (5), and when they are over he takes the Shaqtus form for a
// while; grabbed again, the brawler is slammed to death against the back wall, and the second zone unlocks the power attack
// and dash. Once the first brawler is beaten, the dash starts the Diesel form. A double-tapped dodge switches the player
// to his partner, and back.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	public class Level1SetPieceTests
	{
		[Fact]
		public void TheBrawlerIsGrabbedThrownAndSlammedAndTheSpecialMovePressesGiveTheShaqtusForm()
		{
			var output = new StringWriter();
			PlayerJobs.Boot(null, output);
			PlayerJobs.ToLevel1();
			// The brawler walks up to the player, in the middle of the view.
			PlayerJobs.Run("hold RightArrow", "release RightArrow", "wait 4", "hold E", "frames 90");
			Assert.Matches(@"Brawler \([^)]*\) health 30\n(.*\n)*.*Brawler \([^)]*\) health 20", output.ToString());
			Assert.Contains("SpecialMoveLabel: RB", PlayerJobs.Views());

			// A prompt let pass costs 5 health (the brawlers' punches cost 10); then three presses in time.
			PlayerJobs.Run("release E");
			Assert.Matches(@"Shaq \([^)]*\) health \d*5\b", output.ToString());
			int presses = output.ToString().Length;
			PlayerJobs.Run("key E 20", "key E 20", "key E 20");
			Assert.DoesNotContain("SpecialMoveLabel", PlayerJobs.Views());
			Assert.Contains("avatar Shaqtus", output.ToString().Substring(presses));
			PlayerJobs.Run("wait 6");
			Assert.DoesNotContain("avatar Shaqtus", output.ToString().Split('\n').Last(l => l.StartsWith("Fight:")));

			// Grabbed again once the brawler's cooldown is over: the last hold ends in the slam, which kills.
			int slam = output.ToString().Length;
			PlayerJobs.Run("wait 1", "hold E", "frames 90", "release E", "wait 3");
			// The slam's finisher throws the body back against the level's wall (z 3.5), which plays its sound.
			Assert.Matches(@"Brawler \([\d.]+, 0, [23]\.\d\) health 0\nPlayer: audio L1Slam plays", output.ToString().Substring(slam));
			Assert.DoesNotMatch(@"Brawler \([\d.]+, 0, [4-9][\d.]*\) health 0", output.ToString().Substring(slam));

			// The slam ended the first zone before its second wave: the second zone unlocks the power attack and dash.
			PlayerJobs.Run("hold RightArrow", "wait 7", "release RightArrow");
			Assert.Contains("[Attack] [Jump] [PowerAttack] [Dash] [Pause]", output.ToString().Substring(slam));
			int dash = output.ToString().Length;
			PlayerJobs.Run("key Space", "key Space", "wait 3", "key LeftShift");
			Assert.Contains("avatar Diesel", output.ToString().Substring(dash));
		}

		[Fact]
		public void TheDashStartsTheDieselFormWhoseDieselDashHeatsItsBarUntilItOverheats()
		{
			var output = new StringWriter();
			PlayerJobs.Boot(null, output);
			PlayerJobs.ToLevel1();
			PlayerJobs.Run("hold RightArrow", "wait 4", "release RightArrow");
			PlayerJobs.RunUntil("key A", "SlayProgress: (1/2)");
			PlayerJobs.RunUntil("wait 1", "HintText: Power attack and dash are yours now.", 5);
			int diesel = output.ToString().Length;
			PlayerJobs.Run("key LeftShift");
			Assert.Contains("avatar Diesel, DieselFloat 0 |", output.ToString().Substring(diesel));
			// The held dash heats the bar; full, it overheats: 5 health (the brawlers' punches cost 10), the form ends.
			PlayerJobs.Run("hold LeftShift", "wait 2", "release LeftShift");
			string dash = output.ToString().Substring(diesel);
			Assert.Matches(@"DieselFloat 0.5 \|(.*\n)*.*DieselFloat 1 \|(.*\n)*Fight: [^\n,]*, EnemyFloat [\d.]+ \| Shaq \([^)]*\) health \d*5\b", dash);
			Assert.DoesNotContain("avatar Diesel", dash.Split('\n').Last(l => l.StartsWith("Fight:")));
		}

		[Fact]
		public void TheDoubleTappedDodgeSwitchesThePlayerToHisPartnerAndBack()
		{
			var output = new StringWriter();
			PlayerJobs.Boot(null, output);
			PlayerJobs.ToLevel1();
			PlayerJobs.Run("key UpArrow 3", "key UpArrow 30");
			Assert.Matches(@"\| Partner \([^)]*\) health 100$", output.ToString().Split('\n').Last(l => l.StartsWith("Fight:")));
			// The partner comes in where the player stood and goes out where he walked to.
			PlayerJobs.Run("hold RightArrow", "wait 1", "release RightArrow", "key UpArrow 3", "key UpArrow 30");
			string back = output.ToString().Split('\n').Last(l => l.StartsWith("Fight:"));
			Assert.Matches(@"\| Shaq \([1-9][\d.]*, ", back);
			Assert.DoesNotContain("Partner", back);
		}
	}
}
