using System;
using System.Globalization;
using System.Xml.Serialization;

namespace com.lordazo.shaqfu.Utils.Audio
{
	/// <summary>
	/// One clip of a theme (Resources Audio/&lt;name&gt;) with its source settings; a setting left
	/// out uses the default passed in. preload loads the clip at start, preloadLevel (a "," or ";"
	/// list of level names) when one of those levels loads. panLevel 1 is fully 2D,
	/// &lt;track name=".." preload="false" preloadLevel=".." mixerGroup=".." volume="1" pitch=".."
	/// spread=".." panLevel=".." minDistance=".." maxDistance=".." loop="false"/&gt;.
	/// </summary>
	[Serializable]
	public class TrackSL
	{
		[XmlAttribute("name")]
		public string name;

		[XmlAttribute("preload")]
		public bool preload;

		[XmlAttribute("preloadLevel")]
		public string preloadLevel;

		[XmlAttribute("mixerGroup")]
		public string mixerGroup;

		[XmlAttribute("volume")]
		public string volume;

		[XmlAttribute("pitch")]
		public string pitch;

		[XmlAttribute("spread")]
		public string spread;

		[XmlAttribute("panLevel")]
		public string panLevel;

		[XmlAttribute("minDistance")]
		public string minDistance;

		[XmlAttribute("maxDistance")]
		public string maxDistance;

		[XmlAttribute("loop")]
		public string loop;

		/// <summary>
		/// Full volume when not set.
		/// </summary>
		public float GetVolume()
		{
			return GetFloat(volume, 1f);
		}

		public float GetPitch(float defaultValue)
		{
			return GetFloat(pitch, defaultValue);
		}

		public float GetSpread(float defaultValue)
		{
			return GetFloat(spread, defaultValue);
		}

		public float GetPanLevel(float defaultValue)
		{
			return GetFloat(panLevel, defaultValue);
		}

		public float GetMinDistance(float defaultValue)
		{
			return GetFloat(minDistance, defaultValue);
		}

		public float GetMaxDistance(float defaultValue)
		{
			return GetFloat(maxDistance, defaultValue);
		}

		/// <summary>
		/// Not looping when not set.
		/// </summary>
		public bool GetLoop()
		{
			return !string.IsNullOrEmpty(loop) && bool.Parse(loop);
		}

		public string GetMixerGroup(string defaultValue)
		{
			return string.IsNullOrEmpty(mixerGroup) ? defaultValue : mixerGroup;
		}

		private static float GetFloat(string value, float defaultValue)
		{
			return string.IsNullOrEmpty(value) ? defaultValue : float.Parse(value, CultureInfo.InvariantCulture);
		}
	}
}
