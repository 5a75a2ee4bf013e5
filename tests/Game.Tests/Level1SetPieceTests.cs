// Level 1's set pieces through the Player: the brawler of the first zone is grabbed (E held) and thrown, which starts the
// special-move presses: each prompt missed hurts the player (5), all pressed in time give him the Shaqtus form for a while;
// grabbed again, he is slammed to death.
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
			PlayerJobs.Run("hold RightArrow", "wait 4", "release RightArrow", "key A 30", "hold E", "frames 90");
			Assert.Matches(@"Brawler \([^)]*\) health 25\n(.*\n)*.*Brawler \([^)]*\) health 15", output.ToString());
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
			Assert.Matches(@"Brawler \([^)]*\) health 0", output.ToString().Substring(slam));
		}
	}
}
