// An in-level dialogue run through the Player: the prologue wave's dialogue pauses the play, speaks and shows its lines and
// Skip resumes; the music and sounds on the way play.
using System.IO;
using com.lordazo.DRAROLOR.Core;
using com.lordazo.shaqfu.GUI;
using com.lordazo.shaqfu.Managers;
using Xunit;

namespace Tests
{
	public class SessionDialogueTests
	{
		/// <summary>The first line's voice-over (a silent placeholder clip of a second) plays, then that line moves on
		/// to the second, which has no voice and waits for the player. The menu and level themes and the click sounds
		/// play too, as printed.</summary>
		[Fact]
		public void TheWaveDialoguePausesThePlaySpeaksAndShowsItsLinesAndSkipReturnsToPlay()
		{
			var printed = new StringWriter();
			PlayerJobs.Boot(null, printed);
			PlayerJobs.NewGameToPrologue();
			PlayerJobs.Run("wait 2");
			Assert.Contains("Player: audio MenuTheme plays (Music, volume 1)", printed.ToString());
			Assert.Contains("Player: audio UISelect plays (Effects", printed.ToString());
			Assert.Contains("Player: audio Level0Theme plays (Music, volume 1)", printed.ToString());
			Assert.Equal(PlayStateTypes.PLAY, Game.Instance.CurrentGameState.CurrentPlayState);
			Assert.DoesNotContain("DialogueView", PlayerJobs.Views());

			PlayerJobs.Run("wait 3", "wait 2");
			Assert.Equal(PlayStateTypes.PAUSE, Game.Instance.CurrentGameState.CurrentPlayState);
			Assert.True(ZoneManager.Instance.IsDialogueActive);
			Assert.Contains("Player: audio VO_Dialogue1_1 plays (Voice, volume 1)", printed.ToString());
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
