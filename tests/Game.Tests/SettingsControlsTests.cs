// The settings' keyboard and gamepad controls: a key rebound from the pause menu is applied with the settings, drives the
// game's input in the level and is saved; the gamepad layout and back.
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.RIS;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class SettingsControlsTests
	{
		[Fact]
		public void JumpReboundToJFromThePauseMenuIsTheJumpKeyAfterApplyAndAfterARestart()
		{
			PlayerJobs.Boot();
			PlayerJobs.NewGameToPrologue();

			// Rebinding only stages the key: the view shows J while InputManager still maps Jump
			// to Space.
			PlayerJobs.Run("key Escape", "click Settings", "click KeyboardControls", "click Jump", "key J");
			Assert.Contains("JumpKey: J", PlayerJobs.Views());
			Assert.Equal(KeyCode.Space, InputManager.Instance.GetKeyCode("Jump"));

			PlayerJobs.Run("click Back");
			Assert.Contains("== SettingsViewController (SettingsView) <- input", PlayerJobs.Views());
			// Apply commits the binding and Resume returns to play.
			PlayerJobs.Run("click Apply", "click Resume");
			Assert.Equal(PlayStateTypes.PLAY, Game.Instance.CurrentGameState.CurrentPlayState);
			var world = Game.Instance.CurrentGameMode.EntityWorld;
			Transform player = world.ComponentsManager.GetComponentsMapByType<GameObjectComponent>()[world.PlayerIndex].transform;
			// After the rebind Space no longer jumps, so the player's height stays 0 to two
			// decimals; J then lifts it above 0.2.
			PlayerJobs.Run("key Space 10");
			Assert.Equal(0f, player.position.y, 2);
			PlayerJobs.Run("key J 10");
			Assert.True(player.position.y > 0.2f);

			// Boot clears the InputManager singleton, so reading Jump as J here shows that the
			// binding came back from the saved settings.
			PlayerJobs.Boot(PlayerJobs.SaveFolder);
			Assert.Equal(KeyCode.J, InputManager.Instance.GetKeyCode("Jump"));
		}

		[Fact]
		public void GamepadControlsOpenFromTheSettingsAndBackReturnsToThem()
		{
			PlayerJobs.Boot();

			// The gamepad view replaces the settings view, and Back brings the settings view back.
			PlayerJobs.Run("click Settings", "click GamepadControls");
			Assert.Contains("== GamepadViewController (GamepadView) <- input", PlayerJobs.Views());
			Assert.DoesNotContain("SettingsView", PlayerJobs.Views());

			PlayerJobs.Run("click Back");
			Assert.Contains("== SettingsViewController (SettingsView) <- input", PlayerJobs.Views());
		}
	}
}
