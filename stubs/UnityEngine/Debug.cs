// Stand-in for Unity's console log (UnityEngine.Debug): one line on standard error per call.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine("[Debug] " + message);
        public static void LogWarning(object message) => Console.Error.WriteLine("[Debug] Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("[Debug] Error: " + message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogException(Exception exception) => Console.Error.WriteLine("[Debug] Exception: " + exception);
    }
}
