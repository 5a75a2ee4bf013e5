namespace com.lordazo.DRAROLOR.RMS
{
	/// <summary>
	/// Holds the save currently in use.
	/// </summary>
	public class SaveManager
	{
		private static SaveManager instance;

		public static SaveManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new SaveManager();
				}
				return instance;
			}
		}

		public SaveData CurrentSave { get; set; }
	}
}
