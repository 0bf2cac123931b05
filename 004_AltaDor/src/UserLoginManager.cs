/*
 * Logs the platform's main user in at menu start-up. Once the platform answers, a logged-in user's
 * save is read through SaveGameFunctions and a successful read is loaded into PlayerPrefs. The first
 * login is marked ended after the read, or at once when the login fails or saves are not enabled, so
 * GameInitializations never waits on it forever.
 */
using UnityEngine;
using AltaDor.Platform;

public class UserLoginManager : MonoBehaviour
{
    public bool firstLoginEnded = false;

    public void Login()
    {
        firstLoginEnded = false;
        Platform.OnUserLoggedIn -= OnUserLoggedIn;
        Platform.OnUserLoggedIn += OnUserLoggedIn;
        Platform.MainUser.Login();
    }

    private void OnUserLoggedIn(string userId)
    {
        Platform.OnUserLoggedIn -= OnUserLoggedIn;
        if (!Platform.MainUser.UserIsLogged() || Platform.SaveGame == null)
        {
            Log.Warn("Login ended without reading the save game");
            firstLoginEnded = true;
            return;
        }
        Platform.OnSaveDataRead -= OnSaveDataRead;
        Platform.OnSaveDataRead += OnSaveDataRead;
        SaveGameFunctions.LoadPlayerPrefsFromCloud();
    }

    private void OnSaveDataRead(string filename, bool success, byte[] data)
    {
        Platform.OnSaveDataRead -= OnSaveDataRead;
        if (success)
        {
            SaveGameFunctions.ReadSaveFile(data);
        }
        else
        {
            Log.Warn("Save game " + filename + " could not be read");
        }
        firstLoginEnded = true;
    }
}
