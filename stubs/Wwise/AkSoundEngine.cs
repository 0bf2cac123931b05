// Stand-in for the Wwise sound engine's Unity API (AkSoundEngine, AkCallbackManager, AkBankManager,
// AkUtilities, AkCallbackType); the audio engine is not available here. Nothing is played: each call is
// written with Debug.Log, and a posted event gets the next playing id (1, 2, 3, ...). No event ever ends,
// so no callback is ever made.
using System.Text;
using UnityEngine;

public enum AkCallbackType
{
    AK_EndOfEvent = 1
}

public static class AkSoundEngine
{
    static uint lastPlayingID;
    static bool initialized = true;

    /// <summary>Logs the event and returns its new playing id.</summary>
    public static uint PostEvent(string eventName, GameObject gameObject)
    {
        return Post(eventName, gameObject);
    }

    public static uint PostEvent(uint eventID, GameObject gameObject)
    {
        return Post("#" + eventID, gameObject);
    }

    static uint Post(string eventName, GameObject gameObject)
    {
        lastPlayingID++;
        Debug.Log("Wwise: PostEvent " + eventName + " on " + NameOf(gameObject) + " -> playing id " + lastPlayingID);
        return lastPlayingID;
    }

    public static void StopPlayingID(uint playingID)
    {
        Debug.Log("Wwise: StopPlayingID " + playingID);
    }

    public static void StopAll()
    {
        Debug.Log("Wwise: StopAll");
    }

    public static void SetState(uint stateGroup, uint state)
    {
        Debug.Log("Wwise: SetState " + stateGroup + " = " + state);
    }

    public static void SetSwitch(uint switchGroup, uint switchState, GameObject gameObject)
    {
        Debug.Log("Wwise: SetSwitch " + switchGroup + " = " + switchState + " on " + NameOf(gameObject));
    }

    public static bool IsInitialized()
    {
        return initialized;
    }

    public static void RenderAudio()
    {
    }

    public static void Term()
    {
        initialized = false;
        Debug.Log("Wwise: Term");
    }

    static string NameOf(GameObject gameObject)
    {
        return gameObject != null ? gameObject.name : "(global)";
    }
}

/// <summary>No callbacks are ever pending.</summary>
public static class AkCallbackManager
{
    public static void PostCallbacks()
    {
    }

    public static void Term()
    {
    }
}

/// <summary>No banks are loaded.</summary>
public static class AkBankManager
{
    public static void Reset()
    {
    }
}

public static class AkUtilities
{
    public static class ShortIDGenerator
    {
        /// <summary>The 32-bit FNV-1 hash of the lower-case name's bytes.</summary>
        public static uint Compute(string name)
        {
            uint hash = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(name.ToLowerInvariant()))
            {
                hash = (hash * 16777619) ^ b;
            }
            return hash;
        }
    }
}
