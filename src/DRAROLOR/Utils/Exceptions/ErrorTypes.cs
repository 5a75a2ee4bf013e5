/*
 * Log level bit flags and error categories. All combines Info, Warning and Error, that is 2 + 4 +
 * 8 = 14.
 */
using System;

namespace com.lordazo.DRAROLOR.Utils.Exceptions
{
	[Flags]
	public enum LogLevels
    {
		None = 1,
		Info = 1 << 1,
		Warning = 1 << 2,
		Error = 1 << 3,
		All = Info | Warning | Error
    }
	
	public enum ErrorTypes
    {
        RMS,
        CES,
        RIS
    }
}
