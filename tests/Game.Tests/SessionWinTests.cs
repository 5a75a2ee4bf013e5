// Winning a level through the Player: the wave's dialogue is skipped, its enemy falls, the Win view counts the stats, the next level is unlocked and Continue loads it.
using com.lordazo.DRAROLOR.Core;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using Xunit;

namespace Tests
{
	public class SessionWinTests
	{
		[Fact]
		public void ClearingThePrologueShowsTheWinViewUnlocksTheNextLevelAndContinueLoadsIt()
		{
			PlayerJobs.Boot();
			PlayerJobs.NewGameToPrologue();
			PlayerJobs.Run("wait 5", "click Skip", "wait 4");
			Assert.Equal(PlayStateTypes.PLAY, Game.Instance.CurrentGameState.CurrentPlayState);
			PlayerJobs.Run("wait 4");
			Assert.Equal(PlayStateTypes.WIN, Game.Instance.CurrentGameState.CurrentPlayState);
			Assert.Contains("== ConfirmViewController (RateView) <- input", PlayerJobs.Views());

			PlayerJobs.Run("click Later", "wait 2");
			string win = PlayerJobs.Views();
			Assert.Contains("== WinViewController (WinView) <- input", win);
			Assert.Contains("KilledValue: 1", win);
			Assert.Contains("KilledScore: 100 pts", win);
			Assert.Contains("Total:  00100", win);
			Assert.Contains("[Continue] [Restart] [MainMenu]", win);

			var profile = ShaqFuGame.Instance.Profile;
			Assert.True(profile.IsChapterUnlocked(1, 0));
			Assert.Equal(100, profile.GetPoints(0));
			Assert.Contains("<value>100</value>", PlayerJobs.SavedProfile());

			PlayerJobs.Run("click Continue", "wait 5");
			Assert.Equal(1, LevelManager.Instance.CurrentLevelIndex);
			Assert.IsType<SessionGameMode>(ShaqFuGame.Instance.CurrentGameMode);
			Assert.Equal("Level1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		}
	}
}
