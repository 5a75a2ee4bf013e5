// The start: the Player boots the game to the main menu past the loader's prompt, and the profile's error path on a first start.
using com.lordazo.DRAROLOR.RMS;
using com.lordazo.shaqfu.Core;
using Xunit;

namespace Tests
{
	public class BootTests
	{
		[Fact]
		public void BootsToTheMenuWithItsLocalisedTextsPastTheLoadersPromptThatCoversIt()
		{
			PlayerJobs.Start();
			Assert.False(Player.PlayerHost.Execute("click Settings"));
			Assert.DoesNotContain("SettingsView", PlayerJobs.Views());

			PlayerJobs.Run("key Space");
			Assert.IsType<MenuGameMode>(ShaqFuGame.Instance.CurrentGameMode);
			Assert.Contains("== MenuViewController (MenuView) <- input", PlayerJobs.Views());
			Assert.Contains("NewGameLabel: New game", PlayerJobs.Views());
			Assert.Equal(3, ShaqFuGame.Instance.LevelDatas.Count);
		}

		[Fact]
		public void MissingProfileSectionIsSeededFromTheDefaultAndSaved()
		{
			PlayerJobs.Boot();
			Assert.True(SaveImplementation.HasSection("Profile"));
			Assert.False(ShaqFuGame.Instance.Profile.DoesProgressExist());
		}
	}
}
