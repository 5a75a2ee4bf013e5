// The gallery (bestiary) and the movie view, run from the main menu; the gallery's locks follow the profile.
using com.lordazo.shaqfu.Core;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each test boots with a fresh save folder, so the gallery's locks start from a new profile
	/// unless the test itself plays a movie first.
	/// </summary>
	public class MenuBestiaryMovieTests
	{
		[Fact]
		public void BestiarySwitchesTabsShowsLocksOpensInfoAndPlaysAPlayedMovie()
		{
			PlayerJobs.Boot();
			// The intro movie plays at a new game's start; back in the menu, the gallery offers it.
			PlayerJobs.NewGameToPrologue();
			// Leaving the prologue through the pause menu needs the confirm click before the menu
			// comes back.
			PlayerJobs.Run("wait 1", "key Escape", "click MainMenu", "click Confirm");
			PlayerJobs.WaitFor("== MenuViewController (MenuView) <- input");

			// Down on the vertical axis selects the next enemy entry, which a fresh profile keeps
			// locked; the axis is set back to 0 after the step.
			PlayerJobs.Run("click Bestiary", "axis Vertical -1", "axis Vertical 0");
			Assert.Contains("SectionName: Enemies", PlayerJobs.Views());
			Assert.Contains("Name: Locked", PlayerJobs.Views());

			PlayerJobs.Run("button RB Button");
			Assert.Contains("SectionName: Movies", PlayerJobs.Views());
			Assert.Contains("Name: Intro", PlayerJobs.Views());

			// The intro played earlier is now unlocked; five seconds let it end and return to the
			// gallery rather than a skip.
			PlayerJobs.Run("click Play", "wait 5");
			Assert.DoesNotContain("MovieView", PlayerJobs.Views());
			Assert.Contains("== BestiaryViewController (BestiaryView) <- input", PlayerJobs.Views());

			// Tab moves on to the Special section, whose entry opens the info view.
			PlayerJobs.Run("key Tab", "click Info");
			Assert.Contains("== BestiaryInfoViewController (BestiaryInfoView) <- input", PlayerJobs.Views());
			Assert.Contains("Description: A special entry.", PlayerJobs.Views());

			// Escape closes only the info view; the gallery keeps the Special section.
			PlayerJobs.Run("key Escape");
			Assert.DoesNotContain("BestiaryInfoView", PlayerJobs.Views());
			Assert.Contains("== BestiaryViewController (BestiaryView) <- input", PlayerJobs.Views());
			Assert.Contains("SectionName: Special", PlayerJobs.Views());
		}

		[Fact]
		public void TheWheelMovesTheSelectionAndSubmitOnALockedMovieDoesNotPlayIt()
		{
			PlayerJobs.Boot();

			PlayerJobs.Run("click Bestiary");
			Assert.Contains("Name: Enemy 1", PlayerJobs.Views());
			// Scrolling down selects the next entry.
			UnityEngine.Input.mouseScrollDelta = new UnityEngine.Vector2(0f, -1f);
			PlayerJobs.Run("frames 1");
			Assert.Contains("Name: Locked", PlayerJobs.Views());

			// No movie has been played in this test, so the Movies tab shows the intro locked and
			// Submit opens no movie.
			PlayerJobs.Run("button RB Button");
			Assert.Contains("Name: Locked", PlayerJobs.Views());
			PlayerJobs.Run("button Submit");
			Assert.DoesNotContain("MovieView", PlayerJobs.Views());
		}

		[Fact]
		public void MovieChapterShowsSubtitlesAndAKeySkipsBackToTheChapters()
		{
			PlayerJobs.Boot();

			// Play on the first chapter starts its movie with subtitles.
			PlayerJobs.Run("click SelectLevel", "click Play");
			Assert.Contains("== MovieViewController (MovieView) <- input", PlayerJobs.Views());
			Assert.Contains("Subtitles: The first level begins.", PlayerJobs.Views());

			PlayerJobs.Run("key Space");
			Assert.DoesNotContain("MovieView", PlayerJobs.Views());
			Assert.DoesNotContain("BestiaryView", PlayerJobs.Views());
			Assert.Contains("== ChapterViewController (ChapterView) <- input", PlayerJobs.Views());
		}
	}
}
