// The menu's new game, chapter select and quit, run through the Player, and the profile rules they rest on.
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.GUI;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Model;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MenuNewGameChapterQuitTests
	{
		/// <summary>
		/// Read from the ShaqFuGame singleton on every use, so the asserts after a new game see the
		/// profile as it stands then, not one captured at the start of the test.
		/// </summary>
		static ShaqFuProfile Profile
		{
			get { return ShaqFuGame.Instance.Profile; }
		}

		[Fact]
		public void NewGameOverProgressConfirmsTheResetThenLoadsTheFirstLevelAtTheChosenDifficulty()
		{
			PlayerJobs.Boot();
			PlayerJobs.WinPrologue();
			PlayerJobs.Run("click MainMenu");
			PlayerJobs.WaitFor("== MenuViewController (MenuView) <- input");

			// Confirming the reset and then pressing Escape on the difficulty step backs out to
			// the menu; the points asserted next show that nothing was reset on the way.
			PlayerJobs.Run("click NewGame", "click Confirm", "key Escape");
			Assert.Contains("== MenuViewController (MenuView) <- input", PlayerJobs.Views());
			// The prologue win left 110 points for level 0, and they are still there because the
			// reset waits for the difficulty to be confirmed.
			Assert.Equal(110, Profile.GetPoints(0));

			PlayerJobs.Run("click NewGame");
			// The warning appears because the profile now holds progress from the prologue win.
			Assert.Contains("Text: Start a new game? Your progress will be lost.", PlayerJobs.Views());
			// Tab moves the difficulty choice to Hard, which the profile stores as 2 once it is
			// confirmed.
			PlayerJobs.Run("click Confirm", "key Tab");
			Assert.Contains("DifficultyValue: Hard", PlayerJobs.Views());
			PlayerJobs.Run("click Confirm");

			Assert.Equal(2, Profile.Difficulty);
			Assert.Equal(0, Profile.GetPoints(0));
			// After the confirmed new game, the menu mode's DirtyLevelInfo is null, and the level
			// loader starts on index 0 with the prologue's loading background.
			Assert.Null(((MenuGameMode)ShaqFuGame.Instance.GetGameModeByName("MenuGameMode")).DirtyLevelInfo);
			Assert.NotNull(LevelManager.Instance.levelLoader);
			Assert.Equal(0, LevelManager.Instance.CurrentLevelIndex);
			Assert.Contains("== LoadingViewController (LoadingView) <- input", PlayerJobs.Views());
			Assert.Equal("Loading_Prologue", ShaqFuGame.Instance.MenuHud.GetViewController<LoadingViewController>().Back.texture.name);
		}

		[Fact]
		public void ChapterSelectSellsLaterLevelsRefusesLockedChaptersAndPlaysAnUnlockedOne()
		{
			PlayerJobs.Boot();
			// Level 1 played once: its first checkpoint's chapter is unlocked.
			PlayerJobs.WinPrologue();
			PlayerJobs.Run("click Continue");
			PlayerJobs.WaitFor(PlayerJobs.AnyKeyPrompt);
			// The two Space presses pass the prompt and what follows it, then the pause menu's
			// MainMenu and its confirmation return to the menu with Level 1 played.
			PlayerJobs.Run("key Space", "key Space", "wait 2", "key Escape", "click MainMenu", "click Confirm");
			PlayerJobs.WaitFor("== MenuViewController (MenuView) <- input");

			// The next chapter is not bought in a fresh profile, so its view offers only Buy and
			// Back.
			PlayerJobs.Run("click SelectLevel", "click NextChapter");
			Assert.Contains("[Buy] [Back]", PlayerJobs.Views());
			PlayerJobs.Run("click Buy");
			Assert.Contains("== ConfirmViewController (UnlockView) <- input", PlayerJobs.Views());
			// This second Buy is in the unlock dialog; no store completes the purchase, so nothing
			// is bought and the chapter view comes back unchanged.
			PlayerJobs.Run("click Buy");
			Assert.False(Profile.IsPurchased(2, 0));
			Assert.Contains("== ChapterViewController (ChapterView) <- input", PlayerJobs.Views());
			Assert.Contains("[Buy] [Back]", PlayerJobs.Views());

			// Two NextCheckpoint clicks go past the unlocked checkpoint to a locked one, so Submit
			// is refused and no loading starts.
			PlayerJobs.Run("click PrevChapter", "click NextCheckpoint", "click NextCheckpoint", "button Submit");
			Assert.False(LevelManager.Instance.IsLoading);
			Assert.Contains("== ChapterViewController (ChapterView) <- input", PlayerJobs.Views());

			// One step back lands on the unlocked checkpoint, whose Play loads level index 1.
			PlayerJobs.Run("click PrevCheckpoint", "click Play");
			Assert.NotNull(LevelManager.Instance.levelLoader);
			Assert.Equal(1, LevelManager.Instance.CurrentLevelIndex);
			Assert.Equal("Loading_Level1", ShaqFuGame.Instance.MenuHud.GetViewController<LoadingViewController>().Back.texture.name);
		}

		[Fact]
		public void APurchaseCompletedByTheStoreUnlocksTheLevelsAndIsSaved()
		{
			PlayerJobs.Boot();
			PlayerJobs.Run("click SelectLevel", "click NextChapter", "click Buy");

			// The test store finishes the purchase that Buy began; the 60 frames let the game
			// handle it and close the unlock dialog.
			UnityEngine.Purchasing.IAPTestStore.CompletePurchase("unlock_levels");
			PlayerJobs.Run("frames 60");
			Assert.DoesNotContain("UnlockView", PlayerJobs.Views());
			Assert.DoesNotContain("[Buy]", PlayerJobs.Views());

			Assert.True(Profile.IsPurchased(2, 0));
			Assert.Contains("name=\"purchased\" value=\"true\"", PlayerJobs.SavedProfile());

			// A new game resets the profile but keeps the purchase.
			PlayerJobs.Run("click Back", "click NewGame", "key Tab", "click Confirm");
			// The reset keeps the purchase, while the difficulty comes from the Tab choice.
			Assert.Equal(2, Profile.Difficulty);
			Assert.True(Profile.IsPurchased(2, 0));
		}

		[Fact]
		public void QuitConfirmedEndsTheProgramAndSavesTheProfileFirst()
		{
			PlayerJobs.Boot();
			// DifficultyPrev changes the profile's difficulty on the chapter screen; the saved
			// file still holds 1 after Discard, so that change alone is not written.
			PlayerJobs.Run("click SelectLevel", "click DifficultyPrev", "click Back");

			PlayerJobs.Run("key Escape", "click Discard");
			Assert.False(Application.quitRequested);
			Assert.Contains("<param name=\"difficulty\" value=\"1\" />", PlayerJobs.SavedProfile());
			// Confirming the quit sets quitRequested and rewrites the profile, now with difficulty
			// 0 from the earlier DifficultyPrev click.
			PlayerJobs.Run("click Quit", "click Confirm");

			Assert.True(Application.quitRequested);
			Assert.Contains("<param name=\"difficulty\" value=\"0\" />", PlayerJobs.SavedProfile());
		}
	}
}
