using com.lordazo.DRAROLOR.CES.Core;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Helpers;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Components.Helpers
{
	/// <summary>
	/// Voice-over dialogues, run by the dialogue entity, and the music theme, kept by the music
	/// processor entity ("musicIndex").
	/// </summary>
	public static class SoundHelper
	{
		public const string MUSIC_INDEX = "musicIndex";

		/// <summary>
		/// Starts the named dialogue of ShaqFuGame.DialogueDatas as voice-over after delay seconds;
		/// its lines play while the game goes on. Without a name the running dialogue is stopped
		/// and its current line cut.
		/// </summary>
		public static void StartVODialogue(EntityWorld entityWorld, string dialogue = null, float delay = 0f)
		{
			int dialogueIndex = BattleHelper.GetFirstIndexWith<DialogueComponent>(entityWorld);
			if (dialogueIndex < 0)
			{
				Debug.LogError("No dialogue entity for: " + dialogue);
				return;
			}

			EventedList<DialogueComponent> dialogueComponents = entityWorld.ComponentsManager.GetComponentsMapByType<DialogueComponent>();
			DialogueComponent dialogueComponent = dialogueComponents[dialogueIndex];

			if (string.IsNullOrEmpty(dialogue))
			{
				dialogueComponent.StartDialogue(null);
				dialogueComponent.StopCurrent = true;
			}
			else
			{
				dialogueComponent.StartDialogue(ShaqFuGame.Instance.DialogueDatas[dialogue]);
				dialogueComponent.Timer = delay;
				AudioManager.Instance.TransitionToSnapshots("Dialogue", 0f);
			}

			dialogueComponents.SetElement(dialogueIndex, dialogueComponent);
		}

		/// <summary>
		/// True while a voice-over dialogue is running.
		/// </summary>
		public static bool IsDialogue(EntityWorld entityWorld)
		{
			int dialogueIndex = BattleHelper.GetFirstIndexWith<DialogueComponent>(entityWorld);

			return dialogueIndex >= 0
				&& null != entityWorld.ComponentsManager.GetComponentsMapByType<DialogueComponent>()[dialogueIndex].Dialogue;
		}

		/// <summary>
		/// Plays the theme over the current one until RestoreMusicTheme.
		/// </summary>
		public static void ChangeMusicTheme(EntityWorld entityWorld, string theme)
		{
			int musicIndex = entityWorld.GetIndex(MUSIC_INDEX);
			EventedList<MusicProcessorComponent> musicProcessorComponents = entityWorld.ComponentsManager.GetComponentsMapByType<MusicProcessorComponent>();
			MusicProcessorComponent musicProcessorComponent = musicProcessorComponents[musicIndex];
			musicProcessorComponent.PushDirtyMusic(theme);
			musicProcessorComponents.SetElement(musicIndex, musicProcessorComponent);
		}

		/// <summary>
		/// Goes back to the theme that played before the last ChangeMusicTheme.
		/// </summary>
		public static void RestoreMusicTheme(EntityWorld entityWorld)
		{
			int musicIndex = entityWorld.GetIndex(MUSIC_INDEX);
			EventedList<MusicProcessorComponent> musicProcessorComponents = entityWorld.ComponentsManager.GetComponentsMapByType<MusicProcessorComponent>();
			MusicProcessorComponent musicProcessorComponent = musicProcessorComponents[musicIndex];
			musicProcessorComponent.PopDirtyMusic();
			musicProcessorComponents.SetElement(musicIndex, musicProcessorComponent);
		}

		/// <summary>
		/// Makes the theme the level's music from now on.
		/// </summary>
		public static void ReplaceMusicTheme(EntityWorld entityWorld, string theme)
		{
			int musicIndex = entityWorld.GetIndex(MUSIC_INDEX);
			EventedList<MusicProcessorComponent> musicProcessorComponents = entityWorld.ComponentsManager.GetComponentsMapByType<MusicProcessorComponent>();
			MusicProcessorComponent musicProcessorComponent = musicProcessorComponents[musicIndex];
			musicProcessorComponent.DefaultMusicTheme = theme;
			musicProcessorComponents.SetElement(musicIndex, musicProcessorComponent);
		}

		/// <summary>
		/// Pauses the entity's sound sources.
		/// </summary>
		public static void PauseSound(SoundComponent soundComponent)
		{
			if (null == soundComponent.SoundSources)
			{
				return;
			}

			foreach (CustomSoundSource soundSource in soundComponent.SoundSources)
			{
				if (null != soundSource.AudioSource)
				{
					soundSource.AudioSource.Pause();
				}
			}
		}
	}
}
