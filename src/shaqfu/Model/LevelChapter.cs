namespace com.lordazo.shaqfu.Model
{
	/// <summary>
	/// One entry of a level's chapter list: a checkpoint to start from, or (with Type "movie") a
	/// movie to play. Index is the chapter's position in LevelData.chapters, the number the
	/// profile unlocks and LevelManager.LoadLevel takes.
	/// </summary>
	public class LevelChapter
	{
		public int Index;
		public string Name;
		public string Picture;
		public string Type;
		public string Movie;
		public string CheckPointName;
		public string CompletedZone;
	}
}
