using UnityEngine;

namespace PlatformIntegration
{
	/// <summary>
	/// The platform's video playback: set up once on a GameObject, then updated every frame.
	/// </summary>
	public interface IPlatformVideoPlayer
	{
		void SetupPlayback(GameObject target, string path, int width, int height, bool loop, float volume);
		void Update();
		bool IsPlaying { get; }
		void Play();
		void Pause();
		void Stop();
	}
}
