/*
 * Wraps a platform video backend in a component. Awake sets up playback only when a path is given,
 * both sizes differ from -1, and PlatformPluginsManager supplies a player. Otherwise initialized
 * stays false, every control method does nothing, and IsVideoPlaying returns false. Once set up,
 * Update forwards each frame to the backend.
 */
using UnityEngine;

namespace PlatformIntegration {
	public class VideoPlayer : MonoBehaviour {
		[SerializeField]
		private string _path = string.Empty;
		[SerializeField]
		private int _width = -1;
		[SerializeField]
		private int _height = -1;
		[SerializeField]
		private bool _loop  = true;
		[SerializeField]
		private float _volume = 0.5f;
		[SerializeField]
		private AudioClip _audioClip;

		[SerializeField]
		private string createdInstance = "None";
		private IPlatformVideoPlayer player;

		private bool initialized = false;

		public string path {
			get {
				return _path;
			}
		}

		public int width {
			get {
				return _width;
			}
		}

		public int height {
			get {
				return _height;
			}
		}

		public bool loop {
			get {
				return _loop;
			}
		}

		public float volume {
			get {
				return _volume;
			}
		}

		public AudioClip audioClip {
			get {
				return _audioClip;
			}
		}

		void Awake () {
			if (string.IsNullOrEmpty(_path)) return;
			// Only -1 counts as unset, so a width or height of 0 still reaches SetupPlayback.
			if (_width == -1) return;
			if (_height == -1) return;
			player = PlatformPluginsManager.VideoPlayer;
			if (player == null) return;

            player.SetupPlayback(gameObject, _path, _width, _height, _loop, _volume);
            initialized = true;
		}

		void Update () {
			if (!initialized) return;
			player.Update();
		}

		public bool IsVideoPlaying () {
			if(!initialized) return false;
			return player.IsPlaying;
		}

		public void Play () {
			if (!initialized) return;
			player.Play();
		}

		public void Pause () {
			if(!initialized) return;
            player.Pause();
		}

		public void Stop () {
			if(!initialized) return;
			player.Stop();
		}
	}
}
