// Stand-in for UnityEngine.Debug (Unity engine API); each log call writes one line to Console.Out ("[Warning] "/"[Error] " prefixes).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static readonly object s_Lock = new object();

        static void Write(LogType type, string message)
        {
            string prefix = type == LogType.Warning ? "[Warning] " : (type == LogType.Log ? string.Empty : "[Error] ");
            lock (s_Lock)
            {
                Console.Out.WriteLine(prefix + message);
                Console.Out.Flush();
            }
        }
        static string Str(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Write(LogType.Log, Str(message)); }
        public static void LogWarning(object message) { Write(LogType.Warning, Str(message)); }
        public static void LogError(object message) { Write(LogType.Error, Str(message)); }
        /// <summary>
        /// The context argument is ignored here and in LogException, unlike Unity, where it links
        /// the console entry to that object.
        /// </summary>
        public static void LogError(object message, Object context) { Write(LogType.Error, Str(message)); }
        /// <summary>One line "[Error] Type: message" on Console.Out; the full exception with its stack goes to Console.Error.</summary>
        public static void LogException(Exception exception) { LogException(exception, null); }
        public static void LogException(Exception exception, Object context)
        {
            Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message);
            lock (s_Lock)
            {
                Console.Error.WriteLine(exception.ToString());
            }
        }
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }
}
