/*
 * Forwards messages to Unity's Debug console only when both the matching static flag and the
 * shared ALLETOR.DebugMode.activeLog switch are true.
 */
using System;

public class Logger
{
    private static bool enabledLog = true;
    private static bool enabledError = true;
    private static bool enabledWarning = true;

    /// <summary>
    /// The color is written after a '#', so "ff0000" makes
    /// "&lt;color=#ff0000&gt;msg&lt;/color&gt;", which still depends on the plain Log gates.
    /// </summary>
    public static void Log(object msg, string color)
    {
        Log("<color=#" + color + ">" + msg + "</color>");
    }

    public static void Log(object msg)
    {
        if (enabledLog && ALLETOR.DebugMode.activeLog)
            UnityEngine.Debug.Log(msg);
    }

    public static void LogWarning(object msg)
    {
        if (enabledWarning && ALLETOR.DebugMode.activeLog)
            UnityEngine.Debug.LogWarning(msg);
    }

    public static void LogError(object msg)
    {
        if (enabledError && ALLETOR.DebugMode.activeLog)
            UnityEngine.Debug.LogError(msg);
    }

    /// <summary>
    /// Exceptions share the error flag with LogError.
    /// </summary>
    public static void LogException(Exception exception)
    {
        if (enabledError && ALLETOR.DebugMode.activeLog)
            UnityEngine.Debug.LogException(exception);
    }
}
