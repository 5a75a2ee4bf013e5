/*
 * Plays music, pooled one-shot sounds and looping ambient layers through a Unity AudioMixer, using
 * theme definitions read from an XML resource. Init must run first: it hooks the volume settings,
 * loads themes and default parameters, builds the localized-name map, starts clip preloading and
 * creates the source pools, and LateUpdate does nothing until it has finished. Each frame
 * LateUpdate advances music fades and track succession, restarts looping pooled sounds, steps
 * pooled fade-outs and moves ambient layers in or out. Clips are cached by track name in one
 * dictionary shared by preloading, playback and Warming, and each pooled sound gets a uint id
 * mapped to its pool index so callers can move or stop it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using com.lordazo.DRAROLOR.CES.Model;
using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.RMS;
using com.lordazo.DRAROLOR.Utils.Core;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Utils.Audio;
using UnityEngine;
using UnityEngine.Audio;

#pragma warning disable 618,649
namespace com.lordazo.shaqfu.Managers
{
	/// <summary>
	/// Singleton-style manager: a second instance removes itself in Awake, and other code reaches
	/// the first one through Instance.
	/// </summary>
	public class AudioManager : BaseManager
	{
		public AudioMixer mixer;
		private bool _initialized;
		public bool loggingEnabled;
		public AudioSource musicSource;
		private ResourceLocationTypes xmlLocationTypes;
		private Dictionary<string, ThemeSL> themes;
		/// <summary>
		/// Maps a theme name to the theme named "&lt;name&gt;_&lt;language&gt;" when that theme
		/// exists, so PlaySound can redirect to the localized variant.
		/// </summary>
		private Dictionary<string, string> localizationDict;
		private ThemeSL currentTheme;
		private TrackSL currentTrack;
		private List<AudioSource> soundSources;
		/// <summary>
		/// Pairs of pooled source and fade-out time in seconds; UpdateFading lowers the volume by
		/// deltaTime divided by that time, so the value is the time taken to fall from full volume
		/// to zero.
		/// </summary>
		private readonly List<KeyValuePair<AudioSource, float>> fadingSoundSources = new List<KeyValuePair<AudioSource, float>>();
		private bool musicFadingOut;
		private bool musicFadingIn;
		private int lastAudioSourceIndex = -1;
		private readonly Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();
		/// <summary>
		/// Maps an id returned by PlaySound to an index in soundSources; id 0 is never stored and
		/// means "no sound".
		/// </summary>
		private readonly Dictionary<uint, int> activeSounds = new Dictionary<uint, int>(16);

		/// <summary>
		/// Resume state for the main music; PlayNextTrack uses it only while playingMainMusicTheme
		/// is set and mainMusicClip is non-null, and clears it afterwards.
		/// </summary>
		private bool playingMainMusicTheme;
		private float mainMusicThemePosition;
		private AudioClip mainMusicClip;
		private TrackSL mainMusicTrack;
		private string currentMainTheme;

		//Default values
		private Dictionary<string, AudioMixerGroup> audioMixerGroups = new Dictionary<string, AudioMixerGroup>();
		/// <summary>
		/// Keyed by parameter name; besides the fixed defaults read in Init, it can hold
		/// "&lt;from&gt;-&lt;to&gt;" snapshot transition times used by TransitionToSnapshots.
		/// </summary>
		private Dictionary<string, ParameterValueSL> defaultParameters;
		/// <summary>
		/// Empty until the first TransitionToSnapshots call, which is why that first transition is
		/// instant.
		/// </summary>
		private string currentSnapshot;
		//Default values - Track
		private string defaultMixerGroup;
		private float defaultPitch;
		private float defaultSpread;
		private float defaultPanLevel;
		private float defaultMinDistance;
		private float defaultMaxDistance;
		private AudioRolloffMode defaultRollOff;
		/// <summary>
		/// Reused buffer for building snapshot transition keys.
		/// </summary>
		private StringBuilder _sb = new StringBuilder(128);

		//Default values - SL
		private float musicTimeToFadeIn;
		private float musicTimeToFadeOut;
		private int soundPoolSize;
		private int ambientPoolSize;
		/// <summary>
		/// Fade-out time given to an existing copy of a sound that PlaySound pushes out once its
		/// theme reaches maxPlaybacks.
		/// </summary>
		private float maxPlaybacksFadeout;
		private float snapshotTransitionTime;

		public string CurrentMainTheme
		{
			get { return currentMainTheme; }
		}

		public AudioRolloffMode DefaultRollOff
		{
			get { return defaultRollOff; }
		}

		private static AudioManager _instance;
		/// <summary>
		/// Looks up the scene object once and caches it; it stays null if no AudioManager exists in
		/// the scene.
		/// </summary>
		public static AudioManager Instance
		{
			get
			{
				if (null == _instance)
				{
					_instance = FindObjectOfType<AudioManager>();
				}
				return _instance;;
			}
		}

		private Transform _listener;

		/// <summary>
		/// If another instance is already registered, only this component is destroyed and
		/// base.Awake is skipped for it.
		/// </summary>
		public override void Awake()
		{
			if (null != Instance &&
				Instance != this)
			{
				DestroyImmediate(this);
				return;
			}
			
			base.Awake();
		}

		public override void LateUpdate()
		{
			base.LateUpdate();

			if (!_initialized)
			{
				return;
			}

			UpdateMusic();
			UpdateSound();
			UpdateFading();
			UpdateAmbient();
		}

		private void UpdateMusic()
		{
			if (null == musicSource)
			{
				return;
			}

			// Fade-out lowers volume by deltaTime / musicTimeToFadeOut per frame; with 2 s at 60
			// fps that is about 0.0083 per frame, so a volume of 1 reaches 0 in 2 s. The exact
			// zero test works because AudioSource.volume is clamped to 0..1. Once silent, the
			// source is stopped and reset to 1, and the checks below then start the next track of
			// currentTheme in the same frame; this is how Play switches themes.
			if (musicFadingOut)
			{
				musicFadingIn = false;
				musicSource.volume -= Mathf.Max(0.0f, Time.deltaTime / musicTimeToFadeOut);
				if (musicSource.volume == 0.0f)
				{
					musicSource.Stop();
					musicSource.volume = 1.0f;
					musicFadingOut = false;
					if (loggingEnabled)
					{
					}
				}
			}
			else if (musicFadingIn)
			{
				// Fade-in can overshoot the track volume by one step; once musicFadingIn is
				// cleared, the branch below snaps the volume to the track value on a later frame.
				musicSource.volume += Mathf.Max(0.0f, Time.deltaTime / musicTimeToFadeIn);
				if (musicSource.volume >= currentTrack.GetVolume())
				{
					musicFadingIn = false;
					if (loggingEnabled)
					{
					}
				}
			}
			else if (currentTrack != null && musicSource.volume != currentTrack.GetVolume())
			{
				musicSource.volume = currentTrack.GetVolume();
			}

			// A stopped source (track ended or fade-out finished) moves to the next track only
			// while a theme is set; FadeOutMainTheme clears the theme so the music stays silent.
			if (musicSource.isPlaying)
			{
				return;
			}

			if (currentTheme == null)
			{
				return;
			}

			PlayNextTrack();
		}

		/// <summary>
		/// A pooled source with volume above zero counts as in use. When such a source has stopped,
		/// it is either restarted with a fresh random track when its theme loops, or marked free by
		/// setting the volume to zero. The GameObject name is the theme name that SetupAudioSource
		/// assigned.
		/// </summary>
		private void UpdateSound()
		{
			for (int i = 0; i < soundSources.Count; ++i)
			{
				AudioSource m_AudioSource = soundSources[i];
				if (m_AudioSource.volume > 0.0f) // Assume playing
				{
					if (!m_AudioSource.isPlaying)
					{
						if (themes.ContainsKey(m_AudioSource.name) && themes[m_AudioSource.name].loop)
						{
							SetupAudioSource(m_AudioSource, m_AudioSource.name);
						}
						else
						{
							m_AudioSource.volume = 0.0f;
						}
					}
				}
			}
		}

		private void UpdateFading()
		{
			// Walks backwards so RemoveAt does not skip entries. With a fade time of 0.5 s the
			// volume drops by 2 × deltaTime per frame; at zero, or if the clip has already ended,
			// the source is stopped and left at volume 0 so PlaySound can reuse it.
			for (int i = fadingSoundSources.Count - 1; i >= 0; --i)
			{
				var fadingSoundSource = fadingSoundSources[i];
				var fadingSoundSourceAudioSource = fadingSoundSource.Key;
				var fadingSoundSourceFadeoutTime = fadingSoundSource.Value;
				fadingSoundSourceAudioSource.volume -= Time.deltaTime / fadingSoundSourceFadeoutTime;
				if ((fadingSoundSourceAudioSource.volume <= 0.0f) || !fadingSoundSourceAudioSource.isPlaying)
				{
					fadingSoundSources.RemoveAt(i);
					fadingSoundSourceAudioSource.Stop();
					fadingSoundSourceAudioSource.volume = 0.0f;
				}
			}
		}

		/// <summary>
		/// Runs once. Every defaultParameters lookup below throws KeyNotFoundException if the XML
		/// lacks that key, and the pool sizes and rolloff must be read before CreateSoundPool runs.
		/// </summary>
		public void Init(float preloadTimeLimit = 0.02f)
		{
			if (_initialized)
			{
				return;
			}

			Game.Instance.CurrentGameSettings.AddParamDelegate("musicVolume", OnMusicSettingsChange, false);
			Game.Instance.CurrentGameSettings.AddParamDelegate("soundVolume", OnSoundSettingsChange, false);
			
			// Applies the stored 0–1 settings to the mixer in decibels; later changes arrive
			// through the delegates registered above.
			mixer.SetFloat("VolumeMusic", ToDecibel(Game.Instance.CurrentGameSettings.GetParamValue<float>("musicVolume")));
			mixer.SetFloat("VolumeEffects", ToDecibel(Game.Instance.CurrentGameSettings.GetParamValue<float>("soundVolume")));

			var resource = new ResourceObject(ResourceTypes.XML, xmlLocationTypes, "audio_settings.theme");
			resource.objectType = typeof(ThemesSL);
			resource = ResourceManager.Instance.LazyLoadResource(resource);

			var sl = resource.DeserializedObject as ThemesSL;

			themes = new Dictionary<string, ThemeSL>();
			foreach (var m_Theme in sl.themes)
			{
				m_Theme.Init();
				// Dictionary.Add throws if two themes share a name.
				themes.Add(m_Theme.name, m_Theme);
			}

			localizationDict = new Dictionary<string, string>();
			using (Dictionary<string, ThemeSL>.Enumerator enumerator = themes.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					// For example, with themes "intro" and "intro_fr" and the current language
					// "fr", "intro" maps to "intro_fr". The map is built once here from the
					// language current at Init.
					if (themes.ContainsKey(enumerator.Current.Value.name + "_" + Localization.CurrentLanguage))
					{
						localizationDict.Add(enumerator.Current.Value.name, enumerator.Current.Value.name + "_" + Localization.CurrentLanguage);
					}
				}
			}

			// The coroutine's first step yields, so preloading begins the next frame, after the
			// defaults and pools below exist.
			StartCoroutine(PreloadThemes(preloadTimeLimit));

			defaultParameters = new Dictionary<string, ParameterValueSL>();
			foreach (var defaultParameter in sl.defaultParameters)
			{
				defaultParameters.Add(defaultParameter.name, defaultParameter);
			}

			defaultMixerGroup = defaultParameters["mixerGroup"].GetString;
			defaultPitch = defaultParameters["pitch"].GetFloat;
			defaultSpread = defaultParameters["spread"].GetFloat;
			defaultPanLevel = defaultParameters["panLevel"].GetFloat;
			defaultMinDistance = defaultParameters["minDistance"].GetFloat;
			defaultMaxDistance = defaultParameters["maxDistance"].GetFloat;
			// Enum.Parse throws unless the string names an AudioRolloffMode member.
			defaultRollOff = (AudioRolloffMode) Enum.Parse(typeof(AudioRolloffMode), defaultParameters["volumeRolloff"].GetString);
			musicTimeToFadeIn = defaultParameters["musicTimeToFadeIn"].GetFloat;
			musicTimeToFadeOut = defaultParameters["musicTimeToFadeOut"].GetFloat;
			soundPoolSize = defaultParameters["poolSize"].GetInt;
			ambientPoolSize = defaultParameters["ambientSize"].GetInt;
			maxPlaybacksFadeout = defaultParameters["maxPlaybacksFadeout"].GetFloat;
			snapshotTransitionTime = defaultParameters["snapshotTransitionTime"].GetFloat;

			CreateSoundPool();

			musicSource.rolloffMode = defaultRollOff;

			// Set last because LateUpdate and PlaySound check it before using the pools and
			// themes.
			_initialized = true;
		}

		public bool AllThemesPreloaded { get; private set; }

		/// <summary>
		/// Caches clips for tracks marked preload, or whose preloadLevel list (split on ',' or ';')
		/// contains levelName. It yields after any Music-group track, or once more than
		/// preloadTimeLimit seconds have passed since the last yield, so with 0.02 each frame
		/// spends about 20 ms loading. Tracks whose clip is already cached are skipped without
		/// yielding.
		/// </summary>
		public IEnumerator PreloadThemes(float preloadTimeLimit, string levelName = null)
		{
			yield return null;
			var sw = new Stopwatch();
			sw.Start();
			
			foreach (ThemeSL theme in themes.Values)
			{
				foreach (var track in theme.tracks)
				{
					if (track.preload ||
						(!string.IsNullOrEmpty(track.preloadLevel) &&
						!string.IsNullOrEmpty(levelName) &&
						Array.IndexOf(track.preloadLevel.Split(new [] {',', ';'}), levelName) >= 0))
					{
						if (!sounds.ContainsKey(track.name))
						{
							AudioClip clip = GetAudioClip(track.name);
							if ((sw.Elapsed.TotalSeconds > preloadTimeLimit) || (track.mixerGroup == "Music"))
							{
								yield return null;
								sw.Stop();
								sw.Reset();
								sw.Start();
							}
						}
					}
				}
			}

			sw.Stop();

			AllThemesPreloaded = true;
		}

		/// <summary>
		/// Converts a value that ranges from (0 to 1) into decibels (-80 dB to 0 dB)
		/// </summary>
		/// <param name="value">The value</param>
		/// <returns></returns>
		private static float ToDecibel(float value)
		{
			// Computes 20·log10(value) with a floor of -80 dB: 1 gives 0 dB, 0.5 gives about -6.02
			// dB, and 0 gives negative infinity, which the floor turns into -80.
			return Mathf.Max(20.0f * Mathf.Log10(value), -80);
		}

		#region Event Handlers
		private void OnMusicSettingsChange(object sender, SettingsEventArgs settingsParamArgs)
		{
			// The setting value is a string parsed with the invariant culture, so "0.5" reads the
			// same in any locale; a non-numeric value throws FormatException.
			mixer.SetFloat("VolumeMusic", ToDecibel(float.Parse(settingsParamArgs.SettingsParam.value, CultureInfo.InvariantCulture)));
		}

		private void OnSoundSettingsChange(object sender, SettingsEventArgs settingsParamArgs)
		{
			mixer.SetFloat("VolumeEffects", ToDecibel(float.Parse(settingsParamArgs.SettingsParam.value, CultureInfo.InvariantCulture)));
		}
		#endregion

		/// <summary>
		/// Both pools are children of the manager at its position. Sound sources start at volume 0,
		/// which is the "free" marker PlaySound looks for; ambient sources loop and count as free
		/// whenever they are not playing.
		/// </summary>
		private void CreateSoundPool()
		{
			soundSources = new List<AudioSource>(soundPoolSize);
			for (int i = 0; i < soundPoolSize; ++i)
			{
				GameObject poolSource = new GameObject();
				poolSource.name = "SoundSource_" + i;
				poolSource.transform.parent = transform;
				poolSource.transform.position = transform.position;
				AudioSource audioSource = poolSource.AddComponent<AudioSource>();
				audioSource.playOnAwake = false;
				audioSource.loop = false;
				audioSource.rolloffMode = defaultRollOff;
				audioSource.volume = 0.0f;
				soundSources.Add(audioSource);
			}

			ambientSources = new List<AudioSource>(ambientPoolSize);
			for (int i = 0; i < ambientPoolSize; ++i)
			{
				GameObject poolSource = new GameObject();
				poolSource.name = "AmbientSource_" + i;
				poolSource.transform.parent = transform;
				poolSource.transform.position = transform.position;
				AudioSource audioSource = poolSource.AddComponent<AudioSource>();
				audioSource.playOnAwake = false;
				audioSource.loop = true;
				audioSource.rolloffMode = defaultRollOff;
				ambientSources.Add(audioSource);
			}
		}

		/// <summary>
		/// Stop all the sounds
		/// </summary>
		public void StopAllSounds()
		{
			// Affects only the pooled one-shot sources; music and ambient sources keep playing.
			// Clearing loop and zeroing volume returns each source to the free state.
			for (int i = 0; i < soundSources.Count; ++i)
			{
				AudioSource m_AudioSource = soundSources[i];
				m_AudioSource.loop = false;
				m_AudioSource.Stop();
				m_AudioSource.volume = 0.0f;
			}
		}

		/// <summary>
		/// Pause all the sounds
		/// </summary>
		public void PauseAllSounds()
		{
			// Only the pooled one-shot sources are paused; music and ambient sources are not
			// touched.
			for (int i = 0; i < soundSources.Count; ++i)
			{
				AudioSource m_AudioSource = soundSources[i];
				m_AudioSource.Pause();
			}
		}

		/// <summary>
		/// Resume all the sounds
		/// </summary>
		public void ResumeAllSounds()
		{
			for (int i = 0; i < soundSources.Count; ++i)
			{
				AudioSource m_AudioSource = soundSources[i];
				m_AudioSource.UnPause();
			}
		}

		/// <summary>
		/// An empty name falls back to the default group. The first group matching
		/// "Settings/&lt;name&gt;" is cached per name; indexing [0] throws if nothing matches.
		/// </summary>
		private AudioMixerGroup GetAudioMixerGroup(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				name = defaultMixerGroup;
			}

			if (!audioMixerGroups.ContainsKey(name))
			{
				audioMixerGroups[name] = mixer.FindMatchingGroups("Settings/" + name)[0];
			}

			return audioMixerGroups[name];
		}

		/// <summary>
		/// Picks a random track of the theme, loads its clip and applies the track's settings,
		/// using the manager defaults where the track gives none, then plays. spatialBlend is 1 −
		/// panLevel, so panLevel 1 gives a fully 2D sound and 0 a fully 3D one. Renaming the
		/// GameObject to the theme name is how UpdateSound, PlaySound and StopSound later find the
		/// theme for a pooled source. It returns null and leaves the source untouched if the theme,
		/// track or clip is missing.
		/// </summary>
		public AudioClip SetupAudioSource(AudioSource audioSource, string sound, bool playOnAwake = false, bool renameGO = true)
		{
			if (!themes.ContainsKey(sound))
			{
				return null;
			}

			ThemeSL theme = themes[sound];
			TrackSL track = theme.GetRandomTrack();
			if (track == null)
			{
				return null;
			}

			if (loggingEnabled)
			{
			}
			AudioClip audioFile = GetAudioClip(track.name);
			if (null == audioFile)
			{
				if (loggingEnabled)
				{
				}
				return null;
			}

			audioSource.outputAudioMixerGroup = GetAudioMixerGroup(track.mixerGroup);
			audioSource.volume = track.GetVolume();
			audioSource.pitch = track.GetPitch(defaultPitch);
			audioSource.spread = track.GetSpread(defaultSpread);
			audioSource.spatialBlend = 1.0f - track.GetPanLevel(defaultPanLevel);
			audioSource.minDistance = track.GetMinDistance(defaultMinDistance);
			audioSource.maxDistance = track.GetMaxDistance(defaultMaxDistance);
			audioSource.loop = track.GetLoop();
			audioSource.clip = audioFile;
			audioSource.playOnAwake = playOnAwake;
			audioSource.Play();
			if (renameGO)
			{
				audioSource.name = sound;
			}
			audioSource.transform.SetSiblingIndex(0);
			return audioFile;
		}

		public void PlaySound(string sound)
		{
			PlaySound(sound, Vector3.zero);
		}

		/// <summary>
		/// Same as the overload below, with the id discarded.
		/// </summary>
		public float PlaySound(string sound, Vector3 position)
		{
			uint id;
			return PlaySound(sound, position, out id);
		}

		private bool ExistInFadingSoundSources(AudioSource audioSource)
		{
			for (int i = 0; i < fadingSoundSources.Count; ++i)
			{
				if (fadingSoundSources[i].Key == audioSource)
				{
					return true;
				}
			}
			return false;
		}

		private uint keyCounter;

		/// <summary>
		/// Returns the clip length in seconds, 0 before Init, and -1 when the sound is refused, its
		/// clip is missing or no pooled source is free. The sound must name a theme (after
		/// localization), since the themes indexer throws otherwise.
		/// </summary>
		public float PlaySound(string sound, Vector3 position, out uint id)
		{
			if (!_initialized)
			{
				id = 0;
				return 0;
			}
			
			if (loggingEnabled)
			{
			}
			if (!themes.ContainsKey(sound))
			{
			}

			if (localizationDict.ContainsKey(sound))
			{
				sound = localizationDict[sound];
			}

			var theme = themes[sound];
			// Counts copies of this theme that are playing and not already fading. When the count
			// reaches maxPlaybacks, the call is refused if canPlayNext is false. Otherwise the
			// copy that reached the limit is pushed into fade-out, and a new free source is still
			// needed. For example, with maxPlaybacks 2 and two copies playing, a third call fades
			// the second copy found and starts the new one elsewhere.
			if (theme.maxPlaybacks > 0)
			{
				int count = 0;
				for (int i = 0; i < soundSources.Count; ++i)
				{
					if (soundSources[i].isPlaying && (soundSources[i].name == sound) && !ExistInFadingSoundSources(soundSources[i]))
					{
						count++;
						if (count == theme.maxPlaybacks)
						{
							if (!theme.canPlayNext)
							{
								id = 0;
								return -1.0f;
							}

							var soundSourceHolder = new KeyValuePair<AudioSource, float>(soundSources[i], maxPlaybacksFadeout);
							fadingSoundSources.Add(soundSourceHolder);
							break;
						}
					}
				}
			}

			lastAudioSourceIndex = 0;
			// A source is free only when it is both stopped and at zero volume; fading and looping
			// sources fail one of these tests.
			for (int i = 0; i < soundSources.Count; ++i)
			{
				var audioSource = soundSources[i];
				if (!audioSource.isPlaying && (audioSource.volume <= 0.0f))
				{
					AudioClip audioFile = SetupAudioSource(audioSource, sound);
					if (null == audioFile)
					{
						if (loggingEnabled)
						{
						}

						id = 0;
						return -1.0f;
					}


					audioSource.transform.position = position;

					// Ids run from 1 to uint.MaxValue − 1 and then wrap back to 1, so 0 stays
					// reserved for failure.
					if (++keyCounter == uint.MaxValue)
					{
						keyCounter = 1;
					}
					id = keyCounter;
					// Remove a sound already registered using this AudioSource (could happend when using SL fadeout and recycling) 
					using (Dictionary<uint, int>.Enumerator enumerator = activeSounds.GetEnumerator())
					{
						// The removal happens after enumeration, because changing a Dictionary
						// while enumerating it throws.
						uint idToRemove = 0;
						while (enumerator.MoveNext())
						{
							if (enumerator.Current.Value == i)
							{
								idToRemove = enumerator.Current.Key;
							}
						}
						if (idToRemove > 0)
						{
							activeSounds.Remove(idToRemove);
						}
					}
					// Add to track
					activeSounds.Add(id, i);
					// AudioClip.length is the clip's length in seconds and does not account for
					// the pitch set on the source.
					return audioFile.length;
				}
				lastAudioSourceIndex++;
			}

			id = 0;
			return -1.0f;
		}

		/// <summary>
		/// Unknown ids are ignored. A theme with fadeout ≤ 0 stops at once; otherwise UpdateFading
		/// fades the source over theme.fadeout seconds. The id is dropped immediately in both
		/// cases, so UpdateSoundPosition ignores it even while the sound is still fading.
		/// </summary>
		public void StopSound(uint id)
		{
			if (!activeSounds.ContainsKey(id))
			{
				return;
			}

			int index = activeSounds[id];
			ThemeSL theme = themes[soundSources[index].name];
			if (theme.fadeout <= 0)
			{
				soundSources[index].Stop();
				soundSources[index].volume = 0.0f;
			}
			else
			{
				var soundSourceHolder = new KeyValuePair<AudioSource, float>(soundSources[index], theme.fadeout);
				fadingSoundSources.Add(soundSourceHolder);
			}

			activeSounds.Remove(id);
		}

		/// <summary>
		/// Moves the pooled source tied to the id; unknown or stopped ids are ignored.
		/// </summary>
		public void UpdateSoundPosition(Vector3 position, uint id)
		{
			if (!activeSounds.ContainsKey(id))
			{
				return;
			}

			int index = activeSounds[id];
			soundSources[index].transform.position = position;
		}

		/// <summary>
		/// Resets the saved resume state on every call; asking for the theme that is already the
		/// main theme does not restart it.
		/// </summary>
		public void SetMainTheme(string themeId)
		{
			if (loggingEnabled)
			{
			}
			mainMusicTrack = null;
			mainMusicClip = null;
			mainMusicThemePosition = 0.0f;
			playingMainMusicTheme = true;
			if (themeId == currentMainTheme)
			{
				return;
			}

			currentMainTheme = themeId;
			Play(themeId);
		}

		/// <summary>
		/// Clearing currentTheme stops UpdateMusic from picking a new track after the fade ends; if
		/// nothing is playing, only the theme fields are cleared.
		/// </summary>
		public void FadeOutMainTheme()
		{
			currentTheme = null;
			currentMainTheme = null;

			if (musicSource.isPlaying)
			{
				musicFadingOut = true;
				return;
			}
		}

		/// <summary>
		/// A null id stops the music at once. Otherwise an unknown id throws in the themes lookup.
		/// While music is playing, only a fade-out is started, and UpdateMusic plays the new
		/// theme's next track once the volume reaches zero.
		/// </summary>
		private void Play(string themeId)
		{
			if (loggingEnabled)
			{
			}
			if (themeId == null)
			{
				currentTheme = null;
				musicSource.Stop();
				return;
			}

			currentTheme = themes[themeId];
			if (musicSource.isPlaying)
			{
				musicFadingOut = true;
				if (loggingEnabled)
				{
				}
				return;
			}

			PlayNextTrack();
		}

		/// <summary>
		/// The resume branch restores the saved clip, position and track and fades in from volume
		/// 0. The normal branch takes the theme's next track and starts at the track volume with no
		/// fade. Both branches then apply the track's mixer group and spatial settings before
		/// playing.
		/// </summary>
		private void PlayNextTrack()
		{
			if (playingMainMusicTheme && null != mainMusicClip)
			{
				musicSource.clip = mainMusicClip;
				musicSource.time = mainMusicThemePosition;
				currentTrack = mainMusicTrack;
				if (loggingEnabled)
				{
				}
				mainMusicTrack = null;
				mainMusicClip = null;
				mainMusicThemePosition = 0.0f;
				musicFadingIn = true;
				musicFadingOut = false;
				musicSource.volume = 0.0f;
				if (loggingEnabled)
				{
				}
			}
			else
			{
				TrackSL track = currentTheme.GetNextTrack();
				currentTrack = track;
				if (loggingEnabled)
				{
				}
				// Returning early leaves the source stopped, so UpdateMusic calls this again each
				// frame while a theme is set.
				if ((track == null) || string.IsNullOrEmpty(track.name))
				{
					return;
				}

				AudioClip audioClip = GetAudioClip(track.name);
				if (null == audioClip)
				{
					return;
				}

				musicSource.time = 0;
				musicSource.clip = audioClip;
				musicSource.volume = currentTrack.GetVolume();
			}

			musicSource.outputAudioMixerGroup = mixer.FindMatchingGroups("Settings/" + currentTrack.GetMixerGroup(defaultMixerGroup))[0];
			musicSource.pitch = currentTrack.GetPitch(defaultPitch);
			musicSource.spread = currentTrack.GetSpread(defaultSpread);
			musicSource.spatialBlend = 1.0f - currentTrack.GetPanLevel(defaultPanLevel);
			musicSource.minDistance = currentTrack.GetMinDistance(defaultMinDistance);
			musicSource.maxDistance = currentTrack.GetMaxDistance(defaultMaxDistance);

			musicSource.Play();
		}

		/// <summary>
		/// Only clips that were found are cached, so a missing clip is looked up in Resources again
		/// on every call.
		/// </summary>
		private AudioClip GetAudioClip(string trackName)
		{
			if (sounds.ContainsKey(trackName))
			{
				return sounds[trackName];
			}

			AudioClip sound = GetAudioClipFromResources(trackName);
			if (null != sound)
			{
				sounds.Add(trackName, sound);
			}
			return sound;
		}

		private AudioClip GetAudioClipFromResources(string trackName)
		{
			// Loads from the "Audio/" Resources folder; the `as` cast gives null if the asset is
			// not an AudioClip.
			return ResourceManager.LoadUnityResource("Audio/" + trackName) as AudioClip;
		}

		/// <summary>
		/// The transition time is 0 for the first snapshot. After that it is
		/// snapshotTransitionTime, unless a "&lt;current&gt;-&lt;name&gt;" parameter exists, for
		/// example "Menu-Game" when moving from Menu to Game. A positive overrideTime replaces
		/// either value. The single target snapshot gets weight 1.
		/// </summary>
		public void TransitionToSnapshots(string name, float overrideTime = 0)
		{
			// determine which snapshot transition to use
			float transitionTime = snapshotTransitionTime;
			if (string.IsNullOrEmpty(currentSnapshot))
			{
				transitionTime = 0.0f;
			}
			else
			{
				_sb.Length = 0;
				_sb.Append(currentSnapshot);
				_sb.Append('-');
				_sb.Append(name);
				string transitionKey = _sb.ToString();
				if (defaultParameters.ContainsKey(transitionKey))
				{
					transitionTime = defaultParameters[transitionKey].GetFloat;
				}
			}

			mixer.TransitionToSnapshots(new[] { mixer.FindSnapshot(name)}, new [] {1.0f}, overrideTime <= 0 ? transitionTime : overrideTime);
			currentSnapshot = name;
		}

		/// <summary>
		/// Each ambient theme sits in at most one of these three maps, which track its phase:
		/// fading in, steady, or fading out.
		/// </summary>
		private Dictionary<string, AmbientSource> currentAmbientSources = new Dictionary<string, AmbientSource>();
		private Dictionary<string, AmbientSource> fadingInAmbientSources = new Dictionary<string, AmbientSource>();
		private Dictionary<string, AmbientSource> fadingOutAmbientSources = new Dictionary<string, AmbientSource>();

		/// <summary>
		/// Pairs an ambient pool source with the number of outstanding Add requests for its theme.
		/// </summary>
		private class AmbientSource
		{
			public AudioSource audioSource;
			public int count;
		}

		private List<AudioSource> ambientSources;

		/// <summary>
		/// Requests are reference-counted. A theme that is fading out moves back to fading in with
		/// its count raised from 0 to 1. A new theme takes the first ambient source that is not
		/// playing, starts at volume 0 and fades in. When no source is free, the request is dropped
		/// and no count is kept.
		/// </summary>
		public void AddAmbientThemes(IEnumerable<string> themeNames)
		{
			if (null == themeNames)
			{
				return;
			} 

			foreach (var themeName in themeNames)
			{
				if (fadingOutAmbientSources.ContainsKey(themeName))
				{
					fadingInAmbientSources.Add(themeName, fadingOutAmbientSources[themeName]);
					fadingOutAmbientSources[themeName].count++;
					fadingOutAmbientSources.Remove(themeName);
					continue;
				}

				if (fadingInAmbientSources.ContainsKey(themeName))
				{
					fadingInAmbientSources[themeName].count++;
					continue;
				}

				if (currentAmbientSources.ContainsKey(themeName))
				{
					currentAmbientSources[themeName].count++;
					continue;
				}

				AudioSource freeSource = null;
				for (int i = 0; i < ambientSources.Count; ++i)
				{
					var audioSource = ambientSources[i];
					if (!audioSource.isPlaying)
					{
						freeSource = audioSource;
						break;
					}
				}

				if (null != freeSource)
				{
					SetupAudioSource(freeSource, themeName);
					freeSource.volume = 0.0f;
					fadingInAmbientSources.Add(themeName, new AmbientSource { audioSource = freeSource, count = 1});
				}

			}
		}

		/// <summary>
		/// Each removal lowers the count; at zero the theme moves to fading out. Names that are
		/// fading out or unknown are ignored.
		/// </summary>
		public void RemoveAmbientThemes(IEnumerable<string> themeNames)
		{
			if (null == themeNames)
			{
				return;
			}

			foreach (var themeName in themeNames)
			{
				if (fadingInAmbientSources.ContainsKey(themeName))
				{
					var ambient = fadingInAmbientSources[themeName];
					if (--ambient.count <= 0)
					{
						fadingOutAmbientSources.Add(themeName, fadingInAmbientSources[themeName]);
						fadingInAmbientSources.Remove(themeName);
					}
					continue;
				}

				if (currentAmbientSources.ContainsKey(themeName))
				{
					var ambient = currentAmbientSources[themeName];
					if (--ambient.count <= 0)
					{
						fadingOutAmbientSources.Add(themeName, currentAmbientSources[themeName]);
						currentAmbientSources.Remove(themeName);
					}
					continue;
				}
			}
		}
		
		/// <summary>
		/// Only the first entry of each fading map advances per frame, so several layers fade one
		/// after another. Volume moves by deltaTime / theme.fadeout toward the first track's
		/// volume; with fadeout 4 s and a target of 0.5, the fade-in takes 2 s. A finished fade-out
		/// stops the source, which frees it for AddAmbientThemes.
		/// </summary>
		private void UpdateAmbient()
		{
			if (fadingInAmbientSources.Count > 0)
			{
				var fadingInEnumerator = fadingInAmbientSources.GetEnumerator();
				fadingInEnumerator.MoveNext();

				var fadingInAmbientSource = fadingInEnumerator.Current;
				var whichTheme = fadingInAmbientSource.Key;
				if (themes.ContainsKey(whichTheme))
				{
					var theme = themes[whichTheme];
					var ambientSourceInfo = fadingInAmbientSources[whichTheme];
					var ambientSource = ambientSourceInfo.audioSource;
					ambientSource.volume += Time.deltaTime / theme.fadeout;
					if (ambientSource.volume >= theme.tracks[0].GetVolume()) // assume only one theme
					{
						ambientSource.volume = theme.tracks[0].GetVolume();
						currentAmbientSources.Add(whichTheme, fadingInAmbientSources[whichTheme]);
						fadingInAmbientSources.Remove(whichTheme);
					}
				}
			}

			if (fadingOutAmbientSources.Count > 0)
			{
				var fadingOutEnumerator = fadingOutAmbientSources.GetEnumerator();
				fadingOutEnumerator.MoveNext();

				var fadingOutAmbientSource = fadingOutEnumerator.Current;
				var whichTheme = fadingOutAmbientSource.Key;
				if (themes.ContainsKey(whichTheme))
				{
					var theme = themes[whichTheme];
					var ambientSourceInfo = fadingOutAmbientSources[whichTheme];
					var ambientSource = ambientSourceInfo.audioSource;
					ambientSource.volume -= Time.deltaTime / theme.fadeout;
					if (ambientSource.volume <= 0.0f)
					{
						ambientSource.Stop();
						ambientSource.volume = 0.0f;
						fadingOutAmbientSources.Remove(whichTheme);
					}
				}
			}
		}

		/// <summary>
		/// Ambient layers stop at once without fading. Pooled sounds go through StopSound, so
		/// themes with a fadeout still fade. The keys are copied because StopSound removes entries
		/// from activeSounds during the loop.
		/// </summary>
		public void Clear()
		{
			if (fadingInAmbientSources.Count > 0)
			{
				var player = fadingInAmbientSources.GetEnumerator();
				while (player.MoveNext())
				player.Current.Value.audioSource.Stop();
				fadingInAmbientSources.Clear();
			}

			if (currentAmbientSources.Count > 0)
			{
				var player = currentAmbientSources.GetEnumerator();
				while (player.MoveNext())
				player.Current.Value.audioSource.Stop();
				currentAmbientSources.Clear();
			}

			if (fadingOutAmbientSources.Count > 0)
			{
				var player = fadingOutAmbientSources.GetEnumerator();
				while (player.MoveNext())
				player.Current.Value.audioSource.Stop();
				fadingOutAmbientSources.Clear();
			}

			if (activeSounds.Count > 0)
			{
				var keys = new List<uint>(activeSounds.Keys);
				foreach (uint id in keys)
				{
					StopSound(id);
				}
			}
		}

		/// <summary>
		/// Starts every cached clip at volume 0 on a new GameObject, yielding once per 102 clips
		/// (the check runs before the increment and the counter resets to 0). The sounds dictionary
		/// must not change while this is suspended, since its enumerator would then throw.
		/// </summary>
		public IEnumerator Warming()
		{
			var counter = sounds.GetEnumerator();
			var loopCounter = 0;
			while (counter.MoveNext())
			{
				var entry = counter.Current;
				var clip = entry.Value;
				var go = new GameObject(entry.Key);
				var audioSource = go.AddComponent<AudioSource>();
				audioSource.volume = 0;
				audioSource.clip = clip;
				audioSource.Play();

				if (loopCounter++ > 100)
				{
					loopCounter = 0;
					yield return null;
				}

			}

			yield return null;
		}
	}
}
#pragma warning restore 618,649
