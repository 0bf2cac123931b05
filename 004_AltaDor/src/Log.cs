/*
 * Static logging front end that forwards debug, warning and error messages to the Unity console
 * only while GameConstants.ForceDebug is true.
 */
using UnityEngine;

public static class Log
{
    public static void Debug(string message)
    {
        if (GameConstants.ForceDebug)
        {
            UnityEngine.Debug.Log(message);
        }
    }

    public static void Warn(string message)
    {
        if (GameConstants.ForceDebug)
        {
            UnityEngine.Debug.LogWarning(message);
        }
    }

    public static void Error(string message)
    {
        if (GameConstants.ForceDebug)
        {
            UnityEngine.Debug.LogError(message);
        }
    }
}
