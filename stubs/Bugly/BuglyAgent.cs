// Stand-in for the Bugly crash-report SDK's Unity agent (BuglyAgent): it logs what it was told
// and keeps what a host may check (exception handler on, channel, user id).
using UnityEngine;

public static class BuglyAgent
{
    public static bool ExceptionHandlerEnabled;
    public static string Channel;
    public static string UserId;

    public static void ConfigDebugMode(bool enable)
    {
        Debug.Log("BuglyAgent.ConfigDebugMode " + enable);
    }

    public static void EnableExceptionHandler()
    {
        ExceptionHandlerEnabled = true;
        Debug.Log("BuglyAgent.EnableExceptionHandler");
    }

    public static void ConfigDefault(string channel, string version, string user, long delay)
    {
        Channel = channel;
        Debug.Log("BuglyAgent.ConfigDefault channel=" + channel + " version=" + version + " user=" + user + " delay=" + delay);
    }

    public static void SetUserId(string userId)
    {
        UserId = userId;
        Debug.Log("BuglyAgent.SetUserId " + userId);
    }
}
