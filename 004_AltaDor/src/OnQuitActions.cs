/*
 * Lives across scene loads and, when the app quits, disconnects from the platform and destroys the
 * multiplayer listener, logging any exception so quitting goes on.
 */
using UnityEngine;
using AltaDor.Platform;

public class OnQuitActions : MonoBehaviour {

    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    void OnApplicationPause()
    {
    }

    void OnApplicationQuit()
    {
        try
        {
            // prevent player from coming back by force closing the app in matchmaking
            RemovePlayerSearchingInServer();
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    public void RemovePlayerSearchingInServer()
    {
        Log.Debug("User pressed back. Leaving room.");
        Platform.Disconnect();
        MultiplayerOnlineListener.DestroyInstance();
    }
}
