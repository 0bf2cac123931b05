/*
 * Declares the contract each platform manager implements, along with the enums and listener
 * interface they share. Achievements and Leaderboards values double as array indexes in the Google
 * Play manager, so their order is part of that contract. Online play is callback-driven: a manager
 * pushes room and message events to the IOnlinePlatformListener registered through
 * InitializeOnlineListener.
 */
using UnityEngine;
using System;

namespace PlatformTools
{
    /// <summary>
    /// Values run from 0 to 9 and are used as indexes into the achievement table, so inserting or
    /// reordering values shifts every later index.
    /// </summary>
    public enum Achievements
    {
        FailAllOneTurn = 0,
        DefeatMoolk,
        Kill100Dynamite,
        Kill100Kassandra,
        Kill100Fightonator,
        Kill100Vinnie,
        Kill100Xraptor,
        Kill100Moolk,
        PerfectOneTurn,
        Complete1000Attacks
    }

    /// <summary>
    /// Online is 0 and Survival is 1; the Google Play manager uses these as indexes into its
    /// leaderboard ID table.
    /// </summary>
    public enum Leaderboards
    {
        Online = 0,
        Survival
    }

    /// <summary>
    /// Each value has a manager class in this document: PlayerPrefsDummyManager,
    /// SteamPlatformManager, GooglePlayPlatformManager, GameCenterPlatformManager, XboxLiveManager,
    /// DisabledPlatformManager and CustomPlatformManager.
    /// </summary>
    public enum Platforms
    {
        PlayerprefsDummy = 0,
        Steam,
        GooglePlay,
        GameCenter,
        XboxLive,
        Disabled,
        Custom
    }

    /// <summary>
    /// In the Google Play manager, OnRoomConnected fires on each intermediate setup progress
    /// report, while OnRoomCompleted reports the final outcome with its success flag.
    /// </summary>
    public interface IOnlinePlatformListener
    {
        void OnRoomConnected();
        void OnRoomCompleted(bool success);
        void OnPlayerJoinedRoom(string participantId);
        void OnPlayerLeftRoom(string participantId);
        void OnDataReceived(bool reliable, byte[] data, string senderParticipantId);
        void OnConnectionClosed();
    }

    public interface IPlatform 
    {
        // Achievements
        void InitializeAchievements();     
        /// <summary>
        /// quantity defaults to 1 for callers using this interface, even where the implementing
        /// method declares no default.
        /// </summary>
        void IncrementAchievement(Achievements achievementId, int quantity = 1);
        void UnlockAchievement(Achievements achievementId);
        bool IsAchievementUnlocked(Achievements achievementId);
        void ShowAchievements();

        // Leaderboards
        void ShowAllLeaderboards();
        void ShowLeaderboard(Leaderboards leaderboard);
        void ReportScore(long score, Leaderboards leaderboard);

        // Log Methods
        void InitializeLogin();
        void LogIn(Action<bool> loginCallback = null);
        void LogOut();
        bool UserIsLogged();
        string GetUserName();
        string GetUserId();
        void LoadUserAvatar(Action<Texture2D> onAvatarLoaded);

        // Savegame stuff
        void WriteSaveGame(string filename, byte[] data, TimeSpan timePlayed, Action<bool> callback = null);
        void ReadSaveGame(string filename, Action<bool, byte[]> callback);

        // Online stuff
        void InitializeOnlineListener(IOnlinePlatformListener listener);
        void ResetOnlineListener();
        void QuickMatch(OnlineRoomProperties roomProperties, ulong ExclusiveBitMask);
        void Disconnect();
        void SendData(bool reliable, string participantId, byte[] data);
        void BroadcastData(bool reliable, byte[] data);

         bool IsRoomConnected();

        string[] GetConnectedParticipants();
        string GetParticipantUserName(string participantId);
        string GetSelfParticipantId();

    }
}
