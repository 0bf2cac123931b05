/*
 * Keeps save games as plain files in a directory under Application.persistentDataPath, named by
 * the configuration file's SaveFilesDirectory setting. Every other IPlatform member is a no-op or
 * returns a fixed false, null, empty array or empty string. The directory path is computed once in
 * the constructor and shared by WriteSaveGame and ReadSaveGame, neither of which checks login
 * state. Writing also records the played time in PlayerPrefs rather than in the file.
 */
using UnityEngine;
using System;
using System.IO;
using PuppySharedData;

namespace PlatformTools
{
    public class PlayerPrefsDummyManager : IPlatform
    {
        /// <summary>
        /// Full save directory, set once in the constructor; it is protected, so subclasses can
        /// read or replace it.
        /// </summary>
        protected string saveDataDir;


        public PlayerPrefsDummyManager()
        {
            Log.Debug("PlatformTools [PLAYERPREFS DUMMY]: Initializing PlayerPrefsDummy platform.");
            // The configuration file is read here, so it has to be loadable when the manager is
            // constructed.
            saveDataDir = Path.Combine(Application.persistentDataPath, ConfigurationFile.GetConfigFile().SaveFilesDirectory);
        }
    
        public void InitializeAchievements()
        {
            
        }
    
        public void UnlockAchievement(Achievements achievementId)
        {
    
        }
    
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
    
    
        /// <summary>
        /// Creates the directory on first use, overwrites any existing file of the same name, and
        /// stores the played time. Any exception in these steps is logged and reported as false.
        /// </summary>
        public void WriteSaveGame(string filename, byte[] data, TimeSpan timePlayed, Action<bool> callback = null)
        {
            if (callback == null) callback = delegate { };

            try
            {
                if (!Directory.Exists(saveDataDir))
                {
                    Directory.CreateDirectory(saveDataDir);
                }

                // Path.Combine joins the directory and the name, so a name of slot1.sav lands
                // inside the save directory; an absolute name would replace the directory
                // altogether.
                File.WriteAllBytes(Path.Combine(saveDataDir, filename), data);
                // One PlayerPrefs key holds the played time for all save files, as seconds in a
                // float; each write overwrites the previous value whatever the filename, so 3600.5
                // seconds is stored as 3600.5.
                PlayerPrefs.SetFloat("PlayTimeTotalSecsPlayer", (float)timePlayed.TotalSeconds);

                Log.Debug("PlatformTools [PLAYERPREFS DUMMY]: File saved successfully");
                callback(true);

            }
            catch(Exception e)
            {
                Log.Error("PlatformTools [PLAYERPREFS DUMMY]: Error writing game save with exception: " + e.ToString());
                callback(false);
            }


          }

    
        /// <summary>
        /// Only a missing file is reported through the callback, as false with an empty array; an
        /// exception from ReadAllBytes is not caught and reaches the caller.
        /// </summary>
        public void ReadSaveGame(string filename, Action<bool, byte[]> callback)
        {
            filename = Path.Combine(saveDataDir, filename);
            // The @ prefix is the verbatim identifier form and names the same local, which now
            // holds the full path.
            if (File.Exists(@filename))
            {
                byte[] data = File.ReadAllBytes(filename);
                Log.Debug("PlatformTools [PLAYERPREFS DUMMY]: File loaded successfully. Size: " + data.Length);
                // An existing empty file still counts as success, with a zero-length array.
                callback(true, data);
            }
            else
            { 
                Log.Error("PlatformTools [PLAYERPREFS DUMMY]: Error reading game save. File does not exist.");
                callback(false, new byte[0]);
            }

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
