// Stand-in for the Unity engine: Debug, the engine's log, written to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static readonly object s_Lock = new object();

        static void Write(string level, object message)
        {
            lock (s_Lock)
            {
                if (level == null) Console.Out.WriteLine(message);
                else Console.Out.WriteLine(level + ": " + message);
            }
        }

        public static void Log(object message) { Write(null, message); }

        public static void LogWarning(object message) { Write("Warning", message); }

        public static void LogError(object message) { Write("Error", message); }

        public static void LogException(Exception exception) { Write("Exception", exception); }
        /// <summary>
        /// The context is ignored here, whereas Unity's log keeps it to tie the entry to that
        /// object in the Editor.
        /// </summary>
        public static void LogException(Exception exception, Object context) { Write("Exception", exception); }
    }
}
