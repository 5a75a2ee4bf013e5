using System.Collections.Generic;

namespace com.lordazo.shaqfu.Model
{
	/// <summary>
	/// The subtitles of one movie of subtitles.paramobj, in ascending time order.
	/// </summary>
	public class SubtitlesData
	{
		public List<SubtitleItem> subtitles = new List<SubtitleItem>();
	}
}
