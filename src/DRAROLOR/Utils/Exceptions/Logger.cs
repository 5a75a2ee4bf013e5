using UnityEngine;

namespace com.lordazo.DRAROLOR.Utils.Exceptions
{
	/// <summary>
	/// Framework logger. It writes nothing until switched on, and then only messages whose level
	/// is included in levelFilter (All lets every level through).
	/// </summary>
	public class Logger
	{
		private static Logger instance;

		public bool on;
		public LogLevels levelFilter = LogLevels.All;

		public static Logger Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new Logger();
				}
				return instance;
			}
		}

		public void Log(LogLevels level, string message)
		{
			if (!on || (levelFilter & level) == 0)
			{
				return;
			}

			switch (level)
			{
			case LogLevels.Error:
				UnityEngine.Debug.LogError(message);
				break;
			case LogLevels.Warning:
				UnityEngine.Debug.LogWarning(message);
				break;
			default:
				UnityEngine.Debug.Log(message);
				break;
			}
		}
	}
}
