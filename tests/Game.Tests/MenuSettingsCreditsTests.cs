// The settings and credits screens, run from the main menu: settings are staged, applied and saved, or cancelled; the
// volumes and the language (and the menu's sound toggle) apply and save at once.
using System.IO;
using com.lordazo.DRAROLOR.Core;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.GUI;
using com.lordazo.shaqfu.Managers;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MenuSettingsCreditsTests
	{
		/// <summary>
		/// Read on each use, so after a second Boot the asserts see the settings that the new start
		/// loaded from the save folder.
		/// </summary>
		static GameSettings Settings
		{
			get { return Game.Instance.CurrentGameSettings; }
		}

		[Fact]
		public void AppliedSettingsAreSavedAndReadBackOnTheNextStart()
		{
			PlayerJobs.Boot();

			// The language change applies at once: Localization switches and the English settings
			// title leaves the views, all before any Apply.
			PlayerJobs.Run("click Settings", "set Music 0.5", "click LanguageNext");
			Assert.Equal("Russian", Localization.CurrentLanguage);
			Assert.DoesNotContain("Title: Settings", PlayerJobs.Views());

			PlayerJobs.Run("click Apply");
			// Booting again with the same save folder reads back what Apply saved, as the next
			// start would.
			PlayerJobs.Boot(PlayerJobs.SaveFolder);

			Assert.Equal(0.5f, Settings.GetParamValue<float>("musicVolume"));
			Assert.Equal("Russian", Settings.GetParamValue<string>("language"));
			Assert.Equal("Russian", Localization.CurrentLanguage);
			PlayerJobs.Run("click Settings");
			Assert.Contains("Music = 0.5", PlayerJobs.Views());
			Assert.Contains("LanguageValue: Russian", PlayerJobs.Views());
		}

		[Fact]
		public void CreditsScrollWithTimeAndBackReturnsToTheMenuTheme()
		{
			PlayerJobs.Boot();

			PlayerJobs.Run("click Credits");
			Assert.Contains("== CreditsViewController (CreditsView) <- input", PlayerJobs.Views());
			Assert.Contains("NormalText(Clone): Programmer 1 / Programmer 2", PlayerJobs.Views());
			Assert.Equal("CreditsTheme", AudioManager.Instance.CurrentMainTheme);
			// Passing true also searches inactive children of the object tagged GUISystem for the
			// credits controller.
			var container = GameObject.FindGameObjectWithTag("GUISystem").GetComponentsInChildren<CreditsViewController>(true)[0].Container;
			float before = container.anchorMin.y;

			// Three seconds move the container's lower anchor up and its pivot below 1, which is
			// how the scrolling is seen.
			PlayerJobs.Run("wait 3");
			Assert.True(container.anchorMin.y > before);
			Assert.True(container.pivot.y < 1f);

			PlayerJobs.Run("click Back");
			Assert.DoesNotContain("CreditsView", PlayerJobs.Views());
			Assert.Contains("== MenuViewController (MenuView) <- input", PlayerJobs.Views());
			Assert.Equal("MenuTheme", AudioManager.Instance.CurrentMainTheme);
		}

		[Fact]
		public void TheSoundToggleMutesAtOnceAndStaysOffAfterARestart()
		{
			// The StringWriter collects what the Player prints, such as mixer levels, for the
			// asserts.
			var printed = new StringWriter();
			PlayerJobs.Boot(null, printed);

			// One toggle zeroes both the sound and voice volumes and drives the music and effects
			// mixer groups to -80 dB at once, without Apply.
			PlayerJobs.Run("click SoundToggle");
			Assert.Equal(0f, Settings.GetParamValue<float>("soundVolume"));
			Assert.Equal(0f, Settings.GetParamValue<float>("voiceVolume"));
			Assert.Contains("Player: mixer VolumeMusic = -80 dB", printed.ToString());
			Assert.Contains("Player: mixer VolumeEffects = -80 dB", printed.ToString());

			printed = new StringWriter();
			// A fresh writer for the second start, so the -80 dB line below must come from the
			// loaded settings and not from the first run.
			PlayerJobs.Boot(PlayerJobs.SaveFolder, printed);
			Assert.Equal(0f, Settings.GetParamValue<float>("musicVolume"));
			Assert.Contains("Player: mixer VolumeMusic = -80 dB", printed.ToString());
		}

		[Fact]
		public void BackDropsStagedValuesAndDefaultsResetOnlyAfterConfirm()
		{
			PlayerJobs.Boot();

			// The quality only stages; Back drops it.
			PlayerJobs.Run("click Settings", "click QualityPrev");
			Assert.Equal(2, Settings.GetParamValue<int>("qualityPresetCorrect"));
			Assert.Equal(1, Settings.GetChangedParamValue<int>("qualityPresetCorrect"));
			// Back throws the staged value away, so the changed value matches the applied 2 again.
			PlayerJobs.Run("click Back");
			Assert.Equal(2, Settings.GetChangedParamValue<int>("qualityPresetCorrect"));
			// Escape is Back too: the staged value is dropped, not applied.
			PlayerJobs.Run("click Settings", "click QualityPrev", "key Escape");
			Assert.Equal(2, Settings.GetParamValue<int>("qualityPresetCorrect"));
			Assert.Contains("== MenuViewController (MenuView) <- input", PlayerJobs.Views());

			// This time Apply commits 1; Defaults then only opens a confirmation, and the preset
			// stays 1 until Confirm restores 2.
			PlayerJobs.Run("click Settings", "click QualityPrev", "click Apply", "click Settings", "click Defaults");
			Assert.Contains("== ConfirmViewController (ConfirmView) <- input", PlayerJobs.Views());
			Assert.Equal(1, Settings.GetParamValue<int>("qualityPresetCorrect"));
			PlayerJobs.Run("click Confirm");
			Assert.Equal(2, Settings.GetParamValue<int>("qualityPresetCorrect"));
			Assert.Contains("== MenuViewController (MenuView) <- input", PlayerJobs.Views());
		}
	}
}
