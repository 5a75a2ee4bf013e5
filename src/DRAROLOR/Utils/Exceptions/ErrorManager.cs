namespace com.lordazo.DRAROLOR.Utils.Exceptions
{
	/// <summary>
	/// Raises framework errors: logs them through the Logger and throws only those marked so.
	/// </summary>
	public class ErrorManager
	{
		private static ErrorManager instance;

		public static ErrorManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new ErrorManager();
				}
				return instance;
			}
		}

		public void ThrowError(Error error)
		{
			string text = "[" + error.type + "] " + error.message;

			if (error.log)
			{
				Logger.Instance.Log(error.level, text);
			}

			if (error.throwException)
			{
				throw new global::System.Exception(text);
			}
		}
	}
}
