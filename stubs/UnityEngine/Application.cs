// Stand-in for the Unity engine's static services the launcher calls: the application's data
// folder and quitting, the frame time, and the exception log. The host sets what the engine would.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath { get; set; }

        /// <summary>Raised by Quit; the host ends its frame loop on it.</summary>
        public static event Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }
    }

    public static class Time
    {
        /// <summary>Seconds since the last frame, set by the host before each Update.</summary>
        public static float deltaTime { get; set; }
    }

    public static class Debug
    {
        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
        }
    }
}
