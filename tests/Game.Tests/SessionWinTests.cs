// Winning a level through the Player: the thug is beaten with the A key, drops a pickup that flies to the player, the Win view counts the stats, the next level is unlocked and Continue loads it.
using com.lordazo.DRAROLOR.Core;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using Xunit;

namespace Tests
{
	public class SessionWinTests
	{
		[Fact]
		public void BeatingTheThugShowsTheWinViewUnlocksTheNextLevelAndContinueLoadsIt()
		{
			PlayerJobs.Boot();
			PlayerJobs.WinPrologue();
			Assert.Equal(PlayStateTypes.WIN, Game.Instance.CurrentGameState.CurrentPlayState);
			string win = PlayerJobs.Views();
			Assert.Contains("== WinViewController (WinView) <- input", win);
			Assert.Contains("KilledValue: 1", win);
			Assert.Contains("SpheresValue: 1", win);
			Assert.Contains("[Continue] [Restart] [MainMenu]", win);

			var profile = ShaqFuGame.Instance.Profile;
			Assert.True(profile.IsChapterUnlocked(1, 0));
			Assert.True(profile.GetPoints(0) >= 110);

			PlayerJobs.Run("click Continue", "wait 5");
			Assert.Equal(1, LevelManager.Instance.CurrentLevelIndex);
			Assert.Equal("Level1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		}
	}
}
