// Stand-in for the game engine (namespace UnityEngine): only the members that the scripts call.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { System.Console.WriteLine(message); }
        public static void LogError(object message) { System.Console.WriteLine("ERROR: " + message); }
    }
}
