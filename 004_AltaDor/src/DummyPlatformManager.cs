/*
 * Stands in for a real platform backend. Achievements live in an array loaded from AchievementData
 * and are persisted through PlayerPrefs, login and user details are fixed values, and save games
 * go straight to local files. Leaderboard and online calls only log. InitializeAchievements must
 * run before any achievement method, since they all index AchievementArray; Platform creates this
 * class for several platform choices and calls InitializeAchievements only when achievements are
 * enabled.
 */
using UnityEngine;
using PlatformTools;
using System;

public class DummyPlatformManager: IPlatform
{
    bool userLogged;
    /// <summary>
    /// Filled by InitializeAchievements and indexed by the integer value of an Achievements id.
    /// </summary>
    Achievement [] AchievementArray;

    #region IPLATFORM Members

    public virtual void InitializeAchievements()
    {
        Log.Debug("PlatformTools [Dummy]: Initializing Achievements");
        //Load all achievements
        AchievementArray = AchievementData.GetArray();
        //Load user data (how much do we have of each).
        for (int i = AchievementArray.Length - 1; i >= 0; i--) {
            Log.Debug("PlatformTools [Dummy]: Loading achievement " + AchievementArray[i].name);
            // The achieved flag is read before the count, because setting incrementalValue at or
            // above an incremental achievement's max also marks it achieved; the default 0 means
            // not achieved.
            AchievementArray[i].achieved = PlayerPrefs.GetInt("AchDummyAchieved" + AchievementArray[i].name, 0) == 1;
            Log.Debug("PlatformTools [Dummy]: Achieved: " + AchievementArray[i].achieved);
            // The setter ignores this for non-incremental achievements and clamps it to the max
            // otherwise.
            AchievementArray[i].incrementalValue = PlayerPrefs.GetInt("AchDummyIncCount" + AchievementArray[i].name, 0);
            Log.Debug("PlatformTools [Dummy]: IncrementalValue: " + AchievementArray[i].incrementalValue);
        }
    }

    public virtual void IncrementAchievement(Achievements achievementId, int quantity = 1)
    {
        // An id whose integer value lies outside the array throws IndexOutOfRangeException.
        Achievement achievement = AchievementArray[(int)achievementId];
        Log.Debug("PlatformTools [Dummy]: Incrementing achievement " + achievement.name + " in " + quantity + " units");
        // Goes through the clamping setter: with max 100 and a count of 99, adding 5 gives 104,
        // which is stored as 100 and marks the achievement achieved.
        achievement.incrementalValue += quantity;
        // Persists the clamped count, not the raw sum.
        PlayerPrefs.SetInt("AchDummyIncCount" + achievement.name, achievement.incrementalValue);
        // True both when this increment reached the max and when the achievement was achieved
        // earlier, so the unlock flag is written again on every later increment.
        if (achievement.achieved) {
            // Calls this class's own method directly, skipping Platform's already-unlocked check.
            UnlockAchievement(achievementId);
        }

        AchievementArray[(int)achievementId] = achievement;
    }

    public virtual void UnlockAchievement(Achievements achievementId)
    {
        Achievement achievement = AchievementArray[(int)achievementId];
        Log.Debug("PlatformTools [Dummy]: Unlocking achievement " + achievement.name);
        // The stored 1 is what InitializeAchievements reads back as achieved.
        PlayerPrefs.SetInt("AchDummyAchieved" + achievement.name, 1);
        achievement.achieved = true;
        AchievementArray[(int)achievementId] = achievement;
    }

    public virtual bool IsAchievementUnlocked(Achievements achievementId)
    {
        Achievement achievement = AchievementArray[(int)achievementId];
        Log.Debug("PlatformTools [Dummy]: Checking achievement " + achievement.name + " unlock state: " + achievement.achieved);
        return achievement.achieved;
    }

    public virtual void ShowAchievements()
    {
        Log.Debug("PlatformTools [Dummy]: ShowAchievements() not implemented.");
    }

    public virtual void ShowAllLeaderboards()
    {
        Log.Debug("PlatformTools [Dummy]: ShowAllLeaderboards() not implemented");
    }

    public virtual void ShowLeaderboard(Leaderboards leaderboard)
    {
        Log.Debug("PlatformTools [Dummy]: ShowALeaderboard() not implemented");
    }

    public virtual void ReportScore(long score, Leaderboards leaderboard)
    {
        Log.Debug("PlatformTools [Dummy]: ReportScore() not implemented");
    }

    public virtual void InitializeLogin()
    {
    }

    /// <summary>
    /// Always succeeds at once: the callback runs synchronously with true.
    /// </summary>
    public virtual void LogIn(Action<bool> loginCallback = null)
    {
        Log.Debug("PlatformTools [Dummy]: User logged in");
        userLogged = true;
        if (loginCallback != null) {
            loginCallback(userLogged);
        }
    }

    public virtual void LogOut()
    {
        Log.Debug("PlatformTools [Dummy]: User logged out");
        userLogged = false;
    }

    public virtual bool UserIsLogged()
    {
        Log.Debug("PlatformTools [Dummy]: Checking if user is logged");
        return userLogged;
    }

    /// <summary>
    /// Returns a fixed name whether or not LogIn was called.
    /// </summary>
    public virtual string GetUserName()
    {
        Log.Debug("PlatformTools [Dummy]: Retrieving username");
        return "DummyUser";
    }

    public virtual string GetUserId()
    {
        Log.Debug("PlatformTools [Dummy]: Retrieving user ID");
        return "DummyId";
    }

    public virtual void LoadUserAvatar(Action<Texture2D> onAvatarLoaded)
    {
        Log.Debug("PlatformTools [Dummy]: Loading user avatar");
        // Resources.Load returns null when no Texture2D exists at that path, and that null is
        // passed on to the callback.
        Texture2D tex = Resources.Load<Texture2D>(@"PlatformTools/DummyAvatar");
        onAvatarLoaded(tex);
    }

    public virtual void WriteSaveGame(string filename, byte[] data, TimeSpan timePlayed, Action<bool> callback = null)
    {
        Log.Debug("PlatformTools [Dummy]: Writing save game " + filename);
        // The filename is used as a file path as given, with relative paths resolving against the
        // process working directory, and timePlayed is not used. An exception from the write
        // escapes before the callback runs.
        System.IO.File.WriteAllBytes(filename, data);
        if (callback != null) {
            callback(true);
        }
    }

    public virtual void ReadSaveGame(string filename, Action<bool, byte[]> callback)
    {
        Log.Debug("PlatformTools [Dummy]: Reading save game " + filename);
        try {
            byte[] data = System.IO.File.ReadAllBytes(filename);
            callback(true, data);
        } catch {
            callback(false, new byte[0]);
        }

    }

    public virtual void InitializeOnlineListener(IOnlinePlatformListener listener)
    {
        Log.Debug("PlatformTools [Dummy]: Function not implemented");
    }

    public virtual void ResetOnlineListener()
    {
        Log.Debug("PlatformTools [Dummy]: Function not implemented");
    }

    public virtual void QuickMatch(OnlineRoomProperties roomProperties, ulong ExclusiveBitMask)
    {
        Log.Debug("PlatformTools [Dummy]: Function not implemented");
    }

    public virtual void Disconnect()
    {
        Log.Debug("PlatformTools [Dummy]: Function not implemented");
    }

    public virtual void SendData(bool reliable, string participantId, byte[] data)
    {
        Log.Debug("PlatformTools [Dummy]: Function not implemented");
    }

    public virtual void BroadcastData(bool reliable, byte[] data)
    {
        Log.Debug("PlatformTools [Dummy]: Function not implemented");
    }

    /// <summary>
    /// Reports no room, and the participant methods below return an empty array or empty string, so
    /// these online queries never hand callers null.
    /// </summary>
    public virtual bool IsRoomConnected()
    {
        Log.Debug("PlatformTools [Dummy]: Function not implemented");
        return false;
    }

    public virtual string[] GetConnectedParticipants()
    {
        Log.Debug("PlatformTools [Dummy]: Function not implemented");
        return new string[0];
    }

    public virtual string GetParticipantUserName(string participantId)
    {
        Log.Debug("PlatformTools [Dummy]: Function not implemented");
        return string.Empty;
    }

    public virtual string GetSelfParticipantId()
    {
        Log.Debug("PlatformTools [Dummy]: Function not implemented");
        return string.Empty;
    }

    #endregion
}
