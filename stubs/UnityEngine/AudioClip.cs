// Stand-in for UnityEngine.AudioClip (Unity engine API); a clip's length (from a WAV header when the file is one, or as created), no sound.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        int m_Samples;
        int m_Frequency = 44100;
        int m_Channels = 1;

        internal AudioClip() { }

        public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }

        /// <summary>A clip of the given length whose samples are all silence until set (the Player's placeholders for missing audio).</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency };
        }

        /// <summary>Reads the format and data chunk sizes of a RIFF/WAVE file.</summary>
        internal static AudioClip FromWav(string name, byte[] data)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            if (data.Length < 12 || data[0] != 'R' || data[1] != 'I' || data[2] != 'F' || data[3] != 'F' || data[8] != 'W' || data[9] != 'A' || data[10] != 'V' || data[11] != 'E')
                return clip;
            int pos = 12;
            int blockAlign = 0;
            while (pos + 8 <= data.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(data, pos, 4);
                int size = BitConverter.ToInt32(data, pos + 4);
                int body = pos + 8;
                if (id == "fmt " && body + 16 <= data.Length)
                {
                    clip.m_Channels = BitConverter.ToInt16(data, body + 2);
                    clip.m_Frequency = BitConverter.ToInt32(data, body + 4);
                    blockAlign = BitConverter.ToInt16(data, body + 12);
                }
                else if (id == "data" && blockAlign > 0)
                {
                    clip.m_Samples = Math.Min(size, data.Length - body) / blockAlign;
                }
                if (size < 0) break;
                pos = body + size + (size & 1);
            }
            return clip;
        }
    }
}
