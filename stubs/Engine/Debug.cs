// Stand-in for UnityEngine.Debug, written for this project: messages go to standard output and to EngineHost.Log.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);

        private static void Write(string level, object message)
        {
            string line = level + (message ?? "Null");
            EngineHost.Log.Add(line);
            Console.WriteLine(line);
        }
    }
}
