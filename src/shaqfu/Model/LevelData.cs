using System.Collections.Generic;

namespace com.lordazo.shaqfu.Model
{
	/// <summary>
	/// One level of levels.paramobj: its scene, level and waves entity files, music, camera path,
	/// intro movie, pools and chapters.
	/// </summary>
	public class LevelData
	{
		public string name;
		public string nameUI;
		public string SceneName;
		public string level;
		public string waves;
		public string musicTheme;
		public string cameraPath;
		public string introMovie;
		public bool isHellEffect;
		public bool isFinalLevel;
		public float spawnOffset;
		public string[] disablePoolMask;
		public string[] enablePoolMask;
		public string[] actorsPool;
		public List<LevelChapter> chapters = new List<LevelChapter>();

		/// <summary>
		/// The chapters shown in the chapter select, in order: every chapter but those of type
		/// "debug".
		/// </summary>
		public List<LevelChapter> notDebugchapters
		{
			get
			{
				return chapters.FindAll(chapter => chapter.Type != "debug");
			}
		}
	}
}
