// A level session run through the Player: new game to play with the player at the checkpoint, and back to the menu, whose
// screens then open.
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.Core;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.GUI;
using com.lordazo.shaqfu.Managers;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class SessionTests
	{
		[Fact]
		public void NewGamePlaysThePrologueWithThePlayerAtTheCheckpointAndThePauseMenuReturnsToTheMenu()
		{
			PlayerJobs.Boot();
			PlayerJobs.Run("click NewGame", "click Confirm");
			PlayerJobs.WaitFor(PlayerJobs.AnyKeyPrompt);

			PlayerJobs.Run("key Space", "wait 1");
			Assert.Contains("== MovieViewController (MovieView) <- input", PlayerJobs.Views());
			PlayerJobs.Run("key Space", "wait 2");

			var session = Assert.IsType<SessionGameMode>(ShaqFuGame.Instance.CurrentGameMode);
			Assert.Equal(PlayStateTypes.PLAY, Game.Instance.CurrentGameState.CurrentPlayState);
			Assert.Contains("== SessionViewController (SessionView) <- input", PlayerJobs.Views());
			var world = session.EntityWorld;
			int player = world.GetIndex("playerIndex");
			Assert.True(world.IsEntityActive(player));
			Assert.True(world.EntityHasComponent<PlayerUIComponent>(player));
			var transform = world.ComponentsManager.GetComponentsMapByType<GameObjectComponent>()[player].transform;
			float start = LevelManager.Instance.CheckPoints["CheckPoint1"].position.x;
			Assert.Equal(start, transform.position.x, 1);
			Assert.Equal(1f, Object.FindObjectOfType<MobileControl>().GetComponent<Animator>().GetFloat("ShaqFloat"));
			// The player starts facing right, into the level: a dash with no arrow held goes right.
			PlayerJobs.Run("key LeftShift");
			Assert.True(transform.position.x > start + 1f);

			PlayerJobs.Run("key Escape", "click MainMenu", "click Confirm", "wait 3");
			Assert.IsType<MenuGameMode>(ShaqFuGame.Instance.CurrentGameMode);
			Assert.Contains("== MenuViewController (MenuView) <- input", PlayerJobs.Views());

			// The menu's screens work after a level (the level's scene held its own EventSystem).
			PlayerJobs.Run("click SelectLevel");
			Assert.Contains("== ChapterViewController (ChapterView) <- input", PlayerJobs.Views());
			PlayerJobs.Run("click Back", "click Credits");
			Assert.Contains("== CreditsViewController (CreditsView) <- input", PlayerJobs.Views());
			PlayerJobs.Run("click Back", "click Bestiary");
			Assert.Contains("SectionName: Enemies", PlayerJobs.Views());
		}
	}
}
