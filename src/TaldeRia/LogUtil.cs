/*
 * Passes the game's log text and exceptions to Unity's Debug log at the matching level: plain,
 * warning, error or exception.
 */
using System;

namespace TaldeRia
{
    public static class LogUtil
    {
        public static void Log(string msg)
        {
            UnityEngine.Debug.Log(msg);
        }
        public static void Warning(string msg)
        {
            UnityEngine.Debug.LogWarning(msg);
        }
        public static void Error(string msg)
        {
            UnityEngine.Debug.LogError(msg);
        }
        public static void Exception(Exception e)
        {
            UnityEngine.Debug.LogException(e);
        }
    }
}
