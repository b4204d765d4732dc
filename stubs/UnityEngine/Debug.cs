// Stand-in for UnityEngine (Debug, LogType): written from the game's calls, not Unity's code.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        /// <summary>
        /// Unity's LogType also has Assert = 1; this stub leaves it out, which is why the values
        /// skip 1.
        /// </summary>
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    // Log lines go to standard output and to Application.logMessageReceived.
    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception, exception.StackTrace); }

        private static void Write(LogType type, object message, string stackTrace = "")
        {
            string text = message == null ? "Null" : message.ToString();
            switch (type)
            {
                case LogType.Log: Console.WriteLine(text); break;
                case LogType.Warning: Console.WriteLine("Warning: " + text); break;
                case LogType.Exception: Console.WriteLine("Exception: " + text); break;
                default: Console.WriteLine("Error: " + text); break;
            }
            Application.RaiseLogMessage(text, stackTrace ?? string.Empty, type);
        }
    }
}
