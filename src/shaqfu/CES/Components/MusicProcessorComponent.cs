/*
 * Per-entity music state: default theme and volumes, plus stacks of pushed volumes and themes.
 */
using System;
using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components
{
	public struct MusicProcessorComponent : IDefaultValueComponent, IResetableComponent
	{
		public string DefaultMusicTheme { get; set; }
		public float DefaultVolume { get; set; }
		public float defaultFadeVolume;

		public Stack<float> stackVolumes { get; set; }
		public Stack<string> stackMusic { get; set; }

		/// <summary>
		/// ApplyDefault or Reset must run before any push, because the stacks start out null. Both
		/// replace the stacks with empty ones and leave the default theme and volumes untouched.
		/// </summary>
		public void ApplyDefault(int entityIndex = -1)
		{
			stackMusic = new Stack<string>();
			stackVolumes = new Stack<float>();
		}

		public void Reset()
		{
			ApplyDefault(-1);
		}

		public void PushDirtyVolume(float volume)
		{
			stackVolumes.Push(volume);
		}

		/// <summary>
		/// Popping an empty stack is ignored rather than throwing; the same holds for
		/// PopDirtyMusic.
		/// </summary>
		public void PopDirtyVolume()
		{
			if (stackVolumes.Count <= 0)
				return;
			stackVolumes.Pop();
		}

		public void PushDirtyMusic(string musicTheme)
		{
			stackMusic.Push(musicTheme);
		}

		public void PopDirtyMusic()
		{
			if (stackMusic.Count <= 0)
				return;
			stackMusic.Pop();
		}
	}
}
