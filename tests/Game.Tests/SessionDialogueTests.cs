// An in-level dialogue run through the Player: the prologue wave's dialogue pauses the play, shows its lines and Skip resumes.
using System.IO;
using com.lordazo.DRAROLOR.Core;
using com.lordazo.shaqfu.GUI;
using com.lordazo.shaqfu.Managers;
using Player;
using Xunit;

namespace Tests
{
	public class SessionDialogueTests
	{
		/// <summary>The first line's voice-over has no clip (missing art), so that line moves on at once: the printed
		/// output shows it, the screen then holds the second line, which has no voice and waits for the player.</summary>
		[Fact]
		public void TheWaveDialoguePausesThePlayShowsItsLinesAndSkipReturnsToPlay()
		{
			PlayerJobs.Boot();
			var printed = new StringWriter();
			PlayerHost.Output = printed;
			PlayerJobs.NewGameToPrologue();
			PlayerJobs.Run("wait 2");
			Assert.Equal(PlayStateTypes.PLAY, Game.Instance.CurrentGameState.CurrentPlayState);
			Assert.DoesNotContain("DialogueView", PlayerJobs.Views());

			PlayerJobs.Run("wait 3", "wait 2");
			Assert.Equal(PlayStateTypes.PAUSE, Game.Instance.CurrentGameState.CurrentPlayState);
			Assert.True(ZoneManager.Instance.IsDialogueActive);
			Assert.Contains("LeftName: Shaq", printed.ToString());
			Assert.Contains("LeftText: Let's go.", printed.ToString());
			string dialogue = PlayerJobs.Views();
			Assert.Contains("== DialogueViewController (DialogueView) <- input", dialogue);
			Assert.Contains("RightName: Enemy", dialogue);
			Assert.Contains("RightText: You shall not pass.", dialogue);
			Assert.DoesNotContain("LeftText", dialogue);
			Assert.Equal("Enemy", UnityEngine.Object.FindObjectOfType<DialogueViewController>().Icon[1].texture.name);

			PlayerJobs.Run("click Skip");
			Assert.Equal(PlayStateTypes.PLAY, Game.Instance.CurrentGameState.CurrentPlayState);
			Assert.False(ZoneManager.Instance.IsDialogueActive);
			Assert.Contains("== SessionViewController (SessionView) <- input", PlayerJobs.Views());
			Assert.DoesNotContain("DialogueView", PlayerJobs.Views());
		}
	}
}
