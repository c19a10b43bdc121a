// Stand-in for UnityEngine.Debug (Unity engine core logging), written for this project's callers.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogError(object message) { Console.WriteLine("Error: " + message); }

        // As Unity's log writes an exception that a script's callback threw: its type and message, then its stack.
        public static void LogException(Exception exception)
        {
            Host.LoggedExceptions.Add(exception);
            Console.WriteLine(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
        }
    }
}
