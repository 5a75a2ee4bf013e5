using System;
using System.Xml.Serialization;
using com.lordazo.DRAROLOR.CES.Model;

namespace com.lordazo.shaqfu.Utils.Audio
{
	/// <summary>
	/// The audio settings file (audio_settings.theme): every sound and music theme, and the
	/// default parameters of the sound sources,
	/// &lt;ThemesSL&gt;&lt;themes&gt;&lt;theme name=".."&gt;...&lt;/theme&gt;&lt;/themes&gt;
	/// &lt;defaultParameters&gt;&lt;param name=".." value=".."/&gt;&lt;/defaultParameters&gt;&lt;/ThemesSL&gt;.
	/// </summary>
	[Serializable]
	public class ThemesSL
	{
		[XmlArray("themes")]
		[XmlArrayItem("theme")]
		public ThemeSL[] themes;

		[XmlArray("defaultParameters")]
		[XmlArrayItem("param")]
		public ParameterValueSL[] defaultParameters;
	}
}
