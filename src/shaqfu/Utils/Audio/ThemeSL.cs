using System;
using System.Xml.Serialization;

namespace com.lordazo.shaqfu.Utils.Audio
{
	/// <summary>
	/// A named sound or music theme: its tracks, whether it plays on when a track ends, how many
	/// copies may sound at once (0 for no limit) and whether a new one then replaces the oldest,
	/// and its fade-out time in seconds,
	/// &lt;theme name=".." loop="true" maxPlaybacks="0" canPlayNext="true" fadeout="0"&gt;
	/// &lt;tracks&gt;&lt;track name=".." .../&gt;&lt;/tracks&gt;&lt;/theme&gt;.
	/// </summary>
	[Serializable]
	public class ThemeSL
	{
		[XmlAttribute("name")]
		public string name;

		[XmlAttribute("loop")]
		public bool loop;

		[XmlAttribute("maxPlaybacks")]
		public int maxPlaybacks;

		[XmlAttribute("canPlayNext")]
		public bool canPlayNext;

		[XmlAttribute("fadeout")]
		public float fadeout;

		[XmlArray("tracks")]
		[XmlArrayItem("track")]
		public TrackSL[] tracks = new TrackSL[0];

		[NonSerialized]
		private int trackIndex;

		/// <summary>
		/// Starts the theme over: the next track is the first one.
		/// </summary>
		public void Init()
		{
			trackIndex = -1;
		}

		/// <summary>
		/// Any one of the tracks; null for a theme without tracks.
		/// </summary>
		public TrackSL GetRandomTrack()
		{
			if (tracks == null || tracks.Length == 0)
			{
				return null;
			}
			return ArrayUtils.GetRandom(tracks);
		}

		/// <summary>
		/// The tracks in order; after the last one a looping theme starts over and any other theme
		/// gives null.
		/// </summary>
		public TrackSL GetNextTrack()
		{
			if (tracks == null || tracks.Length == 0)
			{
				return null;
			}
			trackIndex++;
			if (trackIndex >= tracks.Length)
			{
				if (!loop)
				{
					trackIndex = tracks.Length;
					return null;
				}
				trackIndex = 0;
			}
			return tracks[trackIndex];
		}
	}
}
