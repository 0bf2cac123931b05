/*
 * Logs the platform's main user in at menu start-up. Once the platform answers at the run's first
 * login, a logged-in user's save is read through SaveGameFunctions and a successful read is loaded
 * into PlayerPrefs; later visits to the menu keep PlayerPrefs as they are. The login is marked ended
 * after the read, or at once when there is nothing to read, so GameInitializations never waits on it
 * forever.
 */
using UnityEngine;
using AltaDor.Platform;

public class UserLoginManager : MonoBehaviour
{
    public bool firstLoginEnded = false;
    // Set when the run's first login has ended: the save game is read only then.
    private static bool runFirstLoginDone = false;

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
        if (runFirstLoginDone || !Platform.MainUser.UserIsLogged() || Platform.SaveGame == null)
        {
            if (!runFirstLoginDone) Log.Warn("Login ended without reading the save game");
            runFirstLoginDone = firstLoginEnded = true;
            return;
        }
        runFirstLoginDone = true;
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
