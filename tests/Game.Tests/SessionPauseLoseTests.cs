// The pause menu and the lost level in the prologue, run through the Player from a new game.
using com.lordazo.DRAROLOR.Core;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using Xunit;

namespace Tests
{
	public class SessionPauseLoseTests
	{
		[Fact]
		public void ThePauseMenuResumesOpensTheSettingsAndBackAndRestartsTheLevel()
		{
			PlayerJobs.Boot();
			PlayerJobs.NewGameToPrologue();
			// Escape during play both pauses the game and opens the pause view.
			PlayerJobs.Run("key Escape");
			Assert.Equal(PlayStateTypes.PAUSE, Game.Instance.CurrentGameState.CurrentPlayState);
			Assert.Contains("== PauseViewController (PauseView) <- input", PlayerJobs.Views());

			PlayerJobs.Run("click Resume");
			Assert.Equal(PlayStateTypes.PLAY, Game.Instance.CurrentGameState.CurrentPlayState);
			Assert.Contains("== SessionViewController (SessionView) <- input", PlayerJobs.Views());

			// Settings opened from the pause menu has no Credits button, and its Back returns to
			// the pause view rather than to the main menu.
			PlayerJobs.Run("key Escape", "click Settings");
			Assert.Contains("== SettingsViewController (SettingsView) <- input", PlayerJobs.Views());
			Assert.DoesNotContain("[Credits]", PlayerJobs.Views());
			PlayerJobs.Run("click Back");
			Assert.Contains("== PauseViewController (PauseView) <- input", PlayerJobs.Views());

			// Five seconds give the restarted level time to reach its loading prompt, while the
			// game mode stays a session.
			PlayerJobs.Run("click Restart", "wait 5");
			Assert.True(LevelManager.Instance.Restarted);
			Assert.IsType<SessionGameMode>(ShaqFuGame.Instance.CurrentGameMode);
			Assert.Contains("HintText: Press <color=#FFFFFF>any key</color> to continue", PlayerJobs.Views());
		}

		/// <summary>Standing still, the player is beaten by the thug: the death mods, LOSE and the Lose view follow.</summary>
		[Fact]
		public void TheBeatenPlayerLosesTheLevelAndRetryReloadsItAtTheCheckpoint()
		{
			PlayerJobs.Boot();
			PlayerJobs.NewGameToFight();
			// With no input the thug wins; wait 1 is repeated up to 60 times until the Lose view
			// shows.
			PlayerJobs.RunUntil("wait 1", "== LoseViewController (LoseView) <- input", 60);
			Assert.Equal(PlayStateTypes.LOSE, Game.Instance.CurrentGameState.CurrentPlayState);
			string lose = PlayerJobs.Views();
			Assert.Contains("== LoseViewController (LoseView) <- input", lose);
			// The view shows one of two hints, so the pattern accepts either.
			Assert.Matches("Hint: (Dash away from strong attacks.|Use the power attack on groups of enemies.)", lose);
			Assert.Contains("[Retry] [MainMenu]", lose);

			// Retry reloads the same level, index 0, back to its loading prompt.
			PlayerJobs.Run("click Retry", "wait 5");
			Assert.IsType<SessionGameMode>(ShaqFuGame.Instance.CurrentGameMode);
			Assert.Equal(0, LevelManager.Instance.CurrentLevelIndex);
			Assert.Contains("HintText: Press <color=#FFFFFF>any key</color> to continue", PlayerJobs.Views());
		}
	}
}
