// The gallery (bestiary) and the movie view, run from the main menu; the gallery's locks follow the profile.
using System.Linq;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.GUI;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MenuBestiaryMovieTests
	{
		[Fact]
		public void BestiarySwitchesTabsShowsLocksOpensInfoAndPlaysAPlayedMovie()
		{
			PlayerJobs.Boot();
			ShaqFuGame.Instance.Profile.CanPlayMovie("Intro");

			PlayerJobs.Run("click Bestiary", "axis Vertical -1", "axis Vertical 0");
			Assert.Contains("SectionName: Enemies", PlayerJobs.Views());
			Assert.Contains("Name: Locked", PlayerJobs.Views());

			PlayerJobs.Run("button RB Button");
			Assert.Contains("SectionName: Movies", PlayerJobs.Views());
			Assert.Contains("Name: Intro", PlayerJobs.Views());

			PlayerJobs.Run("click Play", "wait 5");
			Assert.DoesNotContain("MovieView", PlayerJobs.Views());
			Assert.Contains("== BestiaryViewController (BestiaryView) <- input", PlayerJobs.Views());

			PlayerJobs.Run("key Tab", "click Info");
			Assert.Contains("== BestiaryInfoViewController (BestiaryInfoView) <- input", PlayerJobs.Views());
			Assert.Contains("Description: A special entry.", PlayerJobs.Views());

			PlayerJobs.Run("key Escape");
			Assert.DoesNotContain("BestiaryInfoView", PlayerJobs.Views());
			Assert.Contains("== BestiaryViewController (BestiaryView) <- input", PlayerJobs.Views());
			Assert.Contains("SectionName: Special", PlayerJobs.Views());
		}

		[Fact]
		public void MovieChapterShowsSubtitlesAndAKeySkipsBackToTheChapters()
		{
			PlayerJobs.Boot();

			PlayerJobs.Run("click SelectLevel", "click Play");
			Assert.Contains("== MovieViewController (MovieView) <- input", PlayerJobs.Views());
			Assert.Contains("Subtitles: The first level begins.", PlayerJobs.Views());

			PlayerJobs.Run("key Space");
			Assert.DoesNotContain("MovieView", PlayerJobs.Views());
			Assert.DoesNotContain("BestiaryView", PlayerJobs.Views());
			Assert.Contains("== ChapterViewController (ChapterView) <- input", PlayerJobs.Views());
		}

		[Fact]
		public void BestiaryEntriesOpenByTheProfile()
		{
			PlayerJobs.Boot();
			var gui = GameObject.FindGameObjectWithTag("GUISystem");
			var view = gui.GetComponentsInChildren<BestiaryViewController>(true)[0];
			view.Show();

			// enemies: one without an unlock name, one unlocked by the profile; movies: played ones; special: all
			System.Func<int, bool[]> opened = tab =>
			{
				view.OpenTab(tab);
				return view.Sections[0].Items.Where(item => item.gameObject.activeSelf).Select(item => item.opened).ToArray();
			};
			Assert.Equal(new[] { true, false }, opened(0));
			Assert.Equal(new[] { false, false }, opened(1));
			Assert.Equal(new[] { true }, opened(2));

			ShaqFuGame.Instance.Profile.UnlockCharacter("Enemy2");
			ShaqFuGame.Instance.Profile.CanPlayMovie("Level1Intro");
			Assert.Equal(new[] { true, true }, opened(0));
			Assert.Equal(new[] { false, true }, opened(1));
		}
	}
}
