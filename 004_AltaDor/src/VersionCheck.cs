/*
 * Reads the update server's version files into GameConstants: version.txt holds the latest
 * "major.minor.build" and online.txt the online protocol number. UpdateNeeded is set when the server's
 * version is newer than the CURRENT_* constants. Both checks are marked done even when the read
 * fails, so the menu does not wait forever. CheckVersion offers the store page when an update is
 * needed.
 */
using System;
using System.Collections;
using UnityEngine;

public class VersionCheck
{
    public static IEnumerator GetVersionDataCoroutine()
    {
        WWW www = new WWW(GameConstants.VERSION_CHECK_URL);
        yield return www;
        try
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                throw new Exception(www.error);
            }
            string[] version = www.text.Trim().Split('.');
            GameConstants.UpdatedMayorVersion = int.Parse(version[0]);
            GameConstants.UpdatedMinorVersion = int.Parse(version[1]);
            GameConstants.UpdatedBuildVersion = int.Parse(version[2]);
            GameConstants.UpdateNeeded = IsNewer(GameConstants.UpdatedMayorVersion, GameConstants.CURRENT_MAYOR_VERSION,
                IsNewer(GameConstants.UpdatedMinorVersion, GameConstants.CURRENT_MINOR_VERSION,
                    IsNewer(GameConstants.UpdatedBuildVersion, GameConstants.CURRENT_BUILD_VERSION, false)));
        }
        catch (Exception e)
        {
            Log.Warn("Version check failed: " + e.Message);
        }
        GameConstants.VersionChecked = true;
    }

    public static IEnumerator GetOnlineDataCoroutine()
    {
        WWW www = new WWW(GameConstants.ONLINE_VERSION_CHECK_URL);
        yield return www;
        try
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                throw new Exception(www.error);
            }
            GameConstants.UpdatedOnlineVersion = int.Parse(www.text.Trim());
        }
        catch (Exception e)
        {
            Log.Warn("Online version check failed: " + e.Message);
        }
        GameConstants.OnlineVersionChecked = true;
    }

    public static void CheckVersion()
    {
        if (GameConstants.UpdateNeeded)
        {
            Notification.Show(Localization.Get("UPDATE_TITLE"), Localization.Get("UPDATE_TEXT"),
                Notification.Type.Ok_Cancel, Localization.Get("ACCEPT"), Localization.Get("CANCEL"), (accept) => {
                    if (accept)
                    {
                        Application.OpenURL(GameConstants.CURRENT_STORE_URL);
                    }
                });
        }
    }

    // Newer when this part is greater; when equal, the next part decides.
    private static bool IsNewer(int updated, int current, bool nextPartNewer)
    {
        return updated > current || (updated == current && nextPartNewer);
    }
}
