using UnityEngine;

namespace AltaDor.Platform
{
    /// <summary>
    /// IBasePlatform interface used when no platform is defined on the build. If the application is built for a specific platform the interfaces are set to its platform specific functionality.
    /// </summary>
    public class DummyPlatform : IBasePlatform
    {
        public event Platform.PlatformInitializedDelegate OnPlatformInitializationCompleted;

        public string platformId
        {
            get
            {
                return "Dummy";
            }
        }

        private IUser mMainUser = null;
        public IUser MainUser
        {
            get
            {
                return mMainUser;
            }
        }

        public PlatformExtension GetExtension()
        {
            return new PlatformExtension();
        }

        /// <summary>
        /// Initialize the platform. Needs to be called before the platform is used. Is asynchronous so please listen for the OnPlatformInitializationCompleted event.
        /// </summary>
        public void Initialize(ref ISaveGame SaveGame, ref IAchievements Achievements, ref ILeaderboards Leaderboards, ref IMultiplayer Multiplayer)
        {
            mMainUser = new DummyUser();
            mMainUser.Initialize(true);

            if (SaveGame != null)
            {
                SaveGame.Initialize();
            }

            if (Achievements != null)
            {
                Achievements.Initialize();
            }

            if (Leaderboards != null)
            {
                Leaderboards.Initialize();
            }

            if (Multiplayer != null)
            {
                Multiplayer.Initialize();
            }

            OnPlatformInitializationCompleted(true);
        }

        /// <summary>
        /// Retrieve all local logged in users.
        /// </summary>
        /// <returns>List of logged in users.</returns>
        public IUser[] GetUsers()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Send the rich presence status to the platform services. Depends on the implementation, some might use it instead of achievements, some might use it as additional information about the user there are more implementation on how to use it.
        /// </summary>
        /// <param name="richPresenceId">Rich presence status.</param>
        public void SetRichPresence(RichPresenceStrings richPresenceId)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Retrieve an user based on the user Id;
        /// </summary>
        /// <param name="UserId">User Id used to get the correct IUser interface.</param>
        /// <returns>User based on the User Id</returns>
        public IUser GetUser(string UserId)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Retrieve an user based on the user Index, mainly used for local logged in users, by default is IUser[0] is the main user.
        /// </summary>
        /// <param name="userIndex">User Id used to get the correct IUser interface.</param>
        /// <returns>User based on the User Id</returns>
        public IUser GetUser(int userIndex)
        {
            throw new System.NotImplementedException();
        }
    }

    public class DummyAchievements : IAchievements
    {
        private Internal.Achievement[] mAchievements;

        public Internal.Achievement[] achievements
        {
            get
            {
                return mAchievements;
            }

            set
            {
                mAchievements = value;
            }
        }

        /// <summary>
        /// Initializes the platform stat system. Must be called before accessing the player stats or progress.
        /// </summary>
        public void Initialize()
        {
            Log.Debug("DummyAchievementsPlatform", "Initializing Achievements");
            if (achievements == null) achievements = AchievementData.GetArray();

            for (int a = achievements.Length - 1; a >= 0; --a)
            {
                achievements[a].achieved = PlayerPrefs.GetInt("AchDummyAchieved" + achievements[a].name, 0) == 1 ? true : false;
                achievements[a].incrementalValue = PlayerPrefs.GetInt("AchDummyIncCount" + achievements[a].name, 0);
            }
        }

        /// <summary>
        /// Increments the progress of an incremental achievement
        /// </summary>
        /// <param name="achievementId">The Achievements enum Id defining the achievement to increment</param>
        /// <param name="quantity">The value by which to increment the achievement</param>
        public virtual void IncrementAchievement(Achievements achievementId, int quantity = 1)
        {
            Internal.Achievement achievement = achievements[(int)achievementId];
            Log.Debug("Platform [Dummy]: Incrementing achievement " + achievement.name + " in " + quantity + " units");

            achievement.incrementalValue += quantity;
            PlayerPrefs.SetInt("AchDummyIncCount" + achievement.name, achievement.incrementalValue);
            if (achievement.achieved)
            {
                UnlockAchievement(achievementId);
            }
            achievements[(int)achievementId] = achievement;
        }

        /// <summary>
        /// Unlocks an achievement
        /// </summary>
        /// <param name="achievementId">The Achievements enum Id defining the achievement to unlock</param>
        public virtual void UnlockAchievement(Achievements achievementId)
        {
            Internal.Achievement achievement = achievements[(int)achievementId];
            Log.Debug("Platform [Dummy]: Unlocking achievement " + achievement.name);

            PlayerPrefs.SetInt("AchDummyAchieved" + achievement.name, 1);
            achievement.achieved = true;

            achievements[(int)achievementId] = achievement;
        }

        /// <summary>
        /// Check if an achievement was unlocked
        /// </summary>
        /// <param name="achievementId">The Achievements enum Id defining the achievement to check</param>
        /// <returns>True if the achievement was unlocked, false otherwise</returns>
        public virtual bool IsAchievementUnlocked(Achievements achievementId)
        {
            Internal.Achievement achievement = achievements[(int)achievementId];
            Log.Debug("Platform [Dummy]: Checking achievement " + achievement.name + " unlock state: " + achievement.achieved);

            return achievement.achieved;
        }
        /// <summary>
        /// Opens native achievements UI
        /// </summary>
        public virtual void ShowAchievements()
        {
            Log.Debug("Platform [Dummy]: ShowAchievements() not implemented.");
        }
    }

    public class DummyUser : IUser
    {
        #region IUser implementation
        private bool userLogged = false;
        private bool mIsMainUser = false;

        public bool IsMainUser
        {
            get
            {
                return mIsMainUser;
            }
        }

        public void Initialize(bool isMainUser)
        {
            mIsMainUser = isMainUser;
        }

        public virtual void SetRichPresence(RichPresenceStrings richPresenceId)
        {
            Log.Debug("Platform [Dummy]: SetRichPresence() not implemented.");
        }

        public virtual void Login()
        {
            Log.Debug("Platform [Dummy]: User logged in");

            userLogged = true;

            if (Platform.OnUserLoggedIn != null)
            {
                Platform.OnUserLoggedIn("DummyId");
            }
        }

        public virtual void Logout()
        {
            Log.Debug("Platform [Dummy]: User logged out");

            userLogged = false;

            if (Platform.OnUserLoggedOut != null)
            {
                Platform.OnUserLoggedOut("DummyId");
            }
        }

        public virtual bool UserIsLogged()
        {
            Log.Debug("Platform [Dummy]: Checking if user is logged");

            return userLogged;
        }

        public virtual string GetUserName()
        {
            Log.Debug("Platform [Dummy]: Retrieving username");

            return "DummyUser";
        }

        public virtual string GetUserId()
        {
            Log.Debug("Platform [Dummy]: Retrieving user ID");

            return "DummyId";
        }

        public virtual void LoadAvatar(System.Action<Texture2D> onAvatarLoaded)
        {
            Log.Debug("Platform [Dummy]: Loading user avatar");

            Texture2D avatar = Resources.Load<Texture2D>("Platform/DummyAvatar");
            onAvatarLoaded(avatar);
        }
        #endregion
    }

    public class DummyLeaderboards : ILeaderboards
    {
        public void Initialize()
        {
        }

        public virtual void ShowAllLeaderboards()
        {
            Log.Debug("Platform [Dummy]: ShowAllLeaderboards() not implemented");
        }

        public virtual void ShowLeaderboard(Leaderboards leaderboard)
        {
            Log.Debug("Platform [Dummy]: ShowALeaderboard() not implemented");
        }

        public virtual void ReportScore(long score, Leaderboards leaderboard)
        {
            Log.Debug("Platform [Dummy]: ReportScore() not implemented");
        }
    }

    public class DummySaveGame : ISaveGame
    {
        public void Initialize()
        {
        }

        public virtual void WriteSaveGame(string filename, byte[] data)
        {
            Log.Debug("Platform [Dummy]: Writing save game " + filename);

            System.IO.File.WriteAllBytes(filename, data);

            if (Platform.OnSaveDataWritten != null)
            {
                Platform.OnSaveDataWritten(filename, true);
            }
        }

        public virtual void ReadSaveGame(string filename)
        {
            Log.Debug("Platform [Dummy]: Reading save game " + filename);

            try
            {
                byte[] data = System.IO.File.ReadAllBytes(filename);
                if (Platform.OnSaveDataRead != null)
                {
                    Platform.OnSaveDataRead(filename, true, data);
                }
            }
            catch
            {
                if (Platform.OnSaveDataRead != null)
                {
                    Platform.OnSaveDataRead(filename, false, new byte[0]);
                }
            }
        }

        public virtual void DeleteSaveGame(string filename)
        {
            Log.Debug("Platform [Dummy]: Deleting save game " + filename);

            System.IO.File.Delete(filename);
            if (Platform.OnSaveDataDeleted != null)
            {
                Platform.OnSaveDataDeleted();
            }
        }
    }

    public class DummyMultiplayer : IMultiplayer
    {
        public void Initialize()
        {
            
        }
        public virtual void InitializeOnlineListener(IMultiplayerListener listener)
        {
            Log.Debug("Platform [Dummy]: Function not implemented");
        }

        public virtual void ResetOnlineListener()
        {
            Log.Debug("Platform [Dummy]: Function not implemented");
        }

        public virtual void QuickMatch(MultiplayerRoomProperties roomProperties, ulong ExclusiveBitMask)
        {
            Log.Debug("Platform [Dummy]: Function not implemented");
        }

        public virtual void MatchWithInvitation(MultiplayerRoomProperties roomProperties)
        {
            Log.Debug("Platform [Dummy]: Function not implemented");
        }

        public virtual void AcceptInvitation()
        {
            Log.Debug("Platform [Dummy]: Function not implemented");
        }

        public virtual void RejectInvitation()
        {
            Log.Debug("Platform [Dummy]: Function not implemented");
        }

        public virtual bool IsInvitationPending()
        {
            Log.Debug("Platform [Dummy]: Function not implemented");
            return false;
        }

        public virtual void Disconnect()
        {
            Log.Debug("Platform [Dummy]: Function not implemented");
        }

        public virtual void SendData(bool reliable, string participantId, byte[] data)
        {
            Log.Debug("Platform [Dummy]: Function not implemented");
        }

        public virtual void BroadcastData(bool reliable, byte[] data)
        {
            Log.Debug("Platform [Dummy]: Function not implemented");
        }

        public virtual bool IsRoomConnected()
        {
            Log.Debug("Platform [Dummy]: Function not implemented");
            return false;
        }

        public virtual string[] GetConnectedParticipants()
        {
            Log.Debug("Platform [Dummy]: Function not implemented");
            return new string[0];
        }

        public virtual string GetParticipantUserName(string participantId)
        {
            Log.Debug("Platform [Dummy]: Function not implemented");
            return string.Empty;
        }

        public virtual string GetSelfParticipantId()
        {
            Log.Debug("Platform [Dummy]: Function not implemented");
            return string.Empty;
        }
    }
}
