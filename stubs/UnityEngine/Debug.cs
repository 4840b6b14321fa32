// Stand-in for the Unity engine: Debug (log to the console; lines are not drawn).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }

        internal static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }
    }
}
