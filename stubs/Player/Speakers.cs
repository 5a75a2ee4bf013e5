// The Player's part: the audio that the project's asset files held (missing art: a silent clip for each track the sound
// themes name) and the speakers (a line for each source that starts playing and each mixer volume that changes).
using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.Audio;

namespace Player
{
    public static class Speakers
    {
        const int Frequency = 44100;

        /// <summary>
        /// Registers a silent clip under Resources/Audio for every track of audio_settings.theme (a music track lasts a
        /// minute, any other sound a second) and prints what plays.
        /// </summary>
        public static void Register()
        {
            var themes = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "XML", "audio_settings.theme.xml"));
            foreach (var track in themes.Descendants("track"))
            {
                string name = (string)track.Attribute("name");
                int seconds = (string)track.Attribute("mixerGroup") == "Music" ? 60 : 1;
                Resources.Registered["Audio/" + name] = AudioClip.Create(name.Substring(name.LastIndexOf('/') + 1), seconds * Frequency, 1, Frequency, false);
            }
            AudioSource.Speakers = source =>
            {
                if (source.clip == null) return;
                PlayerHost.Output.WriteLine("Player: audio " + source.clip.name + " plays ("
                    + (source.outputAudioMixerGroup != null ? source.outputAudioMixerGroup.name + ", " : "")
                    + "volume " + source.volume.ToString("0.##", CultureInfo.InvariantCulture) + ")");
            };
            AudioMixer.Output = (name, value) => PlayerHost.Output.WriteLine("Player: mixer " + name + " = " + value.ToString("0.#", CultureInfo.InvariantCulture) + " dB");
        }
    }
}
