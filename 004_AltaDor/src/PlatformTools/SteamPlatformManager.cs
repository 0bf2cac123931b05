/*
 * Stands in as the Steam manager with no behavior behind any IPlatform member. Calls return at
 * once, and queries give constants: false for achievements, login and room connection, null for
 * user name and ID, an empty participant array, and empty strings for participant name and self
 * ID. No callback passed to LogIn, LoadUserAvatar, WriteSaveGame or ReadSaveGame is ever invoked,
 * so callers relying on them get no result.
 */
using UnityEngine;
using System;

namespace PlatformTools
{
    public class SteamPlatformManager : IPlatform
    {
        public SteamPlatformManager()
        {
            // Logs and keeps no state.
            Log.Debug("PlatformTools [STEAM]: Initializing Steam platform.");
        }

        public void InitializeAchievements()
        {
            
        }

        public void UnlockAchievement(Achievements achievementId)
        {

        }

        /// <summary>
        /// Lacks a default for quantity, but calls through IPlatform still send 1, since C# takes
        /// the default from the interface when the call is made through it.
        /// </summary>
        public void IncrementAchievement(Achievements achievementId, int quantity){ }

        public bool IsAchievementUnlocked(Achievements achievementId)
        {
            return false;
        }


        public void ShowAchievements()
        {

        }

        public void ShowAllLeaderboards()
        {
        }

        public void ShowLeaderboard(Leaderboards leaderboard)
        {

        }

        public void ReportScore(long score, Leaderboards leaderboard)
        {

        }

        
        public void InitializeLogin()
        {

        }


        public void LogIn(Action<bool> loginCallback = null)
        {

        }

        public void LogOut()
        {

        }

        public bool UserIsLogged()
        {
            return false;
        }

        /// <summary>
        /// Null for user name and ID, in contrast with the empty strings returned for participant
        /// name and self ID.
        /// </summary>
        public string GetUserName()
        {
            return null;
        }

        public string GetUserId()
        {
            return null;
        }

        public void LoadUserAvatar(Action<Texture2D> callback)
        {
            
        }


        public void WriteSaveGame(string filename, byte[] data, TimeSpan timePlayed, Action<bool> callback = null)
        {
           
        }

        public void ReadSaveGame(string filename, Action<bool, byte[]> callback)
        {
           
        }


        public void InitializeOnlineListener(IOnlinePlatformListener listener)
        {
        }
        public void ResetOnlineListener()
        {
        }
        public void QuickMatch(OnlineRoomProperties roomProperties, ulong ExclusiveBitMask)
        {
        }

        public void Disconnect()
        {
        }

        public void SendData(bool reliable, string participantId, byte[] data)
        {
        }
        public void BroadcastData(bool reliable, byte[] data)
        {

        }

        public bool IsRoomConnected()
        {
            return false;
        }

        public string[] GetConnectedParticipants()
        {
            return new string[0];
        }

        public string GetParticipantUserName(string participantId)
        {
            return "";
        }

        public string GetSelfParticipantId()
        {
            return "";
        }


    }
}
