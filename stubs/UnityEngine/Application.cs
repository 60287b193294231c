// Stand-in for the Unity engine's Application: the host sets what a player would report
// (platform, identifier, paths); OpenURL and Quit are recorded and logged, not carried out.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static string identifier { get; set; } = string.Empty;
        public static string dataPath { get; set; } = string.Empty;
        public static string persistentDataPath { get; set; } = string.Empty;
        /// <summary>What the game asked of the player (OpenURL, Quit), in order.</summary>
        public static readonly List<string> Requests = new List<string>();

        public static void OpenURL(string url) { Request("OpenURL " + url); }
        public static void Quit() { Request("Quit"); }

        static void Request(string what)
        {
            Requests.Add(what);
            Debug.Log("Application." + what);
        }

        internal static void RaiseLog(string text, LogType type)
        {
            logMessageReceived?.Invoke(text, string.Empty, type);
        }
    }
}
