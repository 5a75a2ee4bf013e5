namespace com.lordazo.DRAROLOR.Utils.Exceptions
{
	/// <summary>
	/// A framework error: the subsystem it comes from, its level and message, whether it is
	/// written to the log and whether raising it throws.
	/// </summary>
	public class Error
	{
		public ErrorTypes type;
		public LogLevels level;
		public string message;
		public bool log;
		public bool throwException;

		public Error(ErrorTypes pType, LogLevels pLevel, string pMessage, bool pLog, bool pThrowException)
		{
			type = pType;
			level = pLevel;
			message = pMessage;
			log = pLog;
			throwException = pThrowException;
		}
	}
}
