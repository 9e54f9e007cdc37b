using UnityEngine;

public static class Logger
{
    public static void Log(string msg)
    {
    }

    public static void Log(object msg)
    {
        // Converts via ToString and forwards to the string overload; a null msg throws
        // NullReferenceException.
        Logger.Log(msg.ToString());
    }

    public static void UILog(params object[] objs)
    {
        NGUIDebug.Log(objs);
    }
}
