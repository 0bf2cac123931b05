using UnityEngine;
using AltaDor.Platform;
using AltaDor.Platform.Internal;
using System;

namespace AltaDor.Platform
{
    public class Platform : MonoBehaviour
    {
        /// <summary>
        /// Called just before we remove all the platforms and go around initializing them
        /// This is a good spot to populate the features you want like achievements, initial values etc
        /// </summary>
        public delegate void OnBeforePlatformInitializationDelegate();
        public static OnBeforePlatformInitializationDelegate OnBeforePlatformInitialization;

        /// <summary>
        /// Called after platform has been initialized
        /// </summary>
        public delegate void PlatformInitializedDelegate(bool success);
        public static PlatformInitializedDelegate OnPlatformInitialized;

        /// <summary>
        /// Called when user has logged in
        /// </summary>
        public delegate void UserLoggedInDelegate(string userId);
        public static UserLoggedInDelegate OnUserLoggedIn;

        /// <summary>
        ///  Called when user has loggged out
        /// </summary>
        public delegate void UserLoggedOutDelegate(string userId);
        public static UserLoggedOutDelegate OnUserLoggedOut;

        /// <summary>
        /// Callbacks to notify game of save file result
        /// </summary>
        public delegate void SaveDataReadDelegate(string filename, bool success, byte[] data);
        public static SaveDataReadDelegate OnSaveDataRead;

        public delegate void SaveDataWrittenDelegate(string filename, bool success);
        public static SaveDataWrittenDelegate OnSaveDataWritten;

        public delegate void SaveDataCorruptedDelegate();
        public static SaveDataCorruptedDelegate OnSaveDataCorrupted;

        public delegate void SaveDataDeletedDelegate();
        public static SaveDataDeletedDelegate OnSaveDataDeleted;

        public delegate void UpdateDelegate();
        public UpdateDelegate OnUpdate;

        /// <summary>
        /// Callback for Multiplayer.
        /// </summary>
        public delegate void ReceiveMultiplayerInvitationDelegate(string inviter, bool shouldAutoAccept);
        public static ReceiveMultiplayerInvitationDelegate OnReceiveMultiplayerInvitation;

        ///Callbacks for Achievements

        public delegate void AchievementUnlockedDelegate(Achievements achievementId);
        public static AchievementUnlockedDelegate OnAchievementUnlocked;

        public delegate void AchievementIncrementedDelegate(Achievements achievementId, int currentValue);
        public static AchievementIncrementedDelegate OnAchievementIncremented;

        static ISaveGame mSaveGamePlatform;
        static IAchievements mAchievementsPlatform;
        static ILeaderboards mLeaderboardsPlatform;
        static IMultiplayer mMultiplayerPlatform;
        static IBasePlatform mBasePlatform = null;

        public static IBasePlatform Base
        {
            get
            {
                return mBasePlatform;
            }
            set
            {
                if (mBasePlatform == null)
                    mBasePlatform = value;
                else
                    throw new System.InvalidOperationException("Base platform cannot be changed once already set");
            }
        }

        public static ISaveGame SaveGame
        {
            get
            {
                return mSaveGamePlatform;
            }
            set
            {
                if (mSaveGamePlatform == null)
                    mSaveGamePlatform = value;
                else
                    throw new System.InvalidOperationException("SaveGame platform cannot be changed once already set");
            }
        }

        public static IAchievements Achievements
        {
            get
            {
                return mAchievementsPlatform;
            }
            set
            {
                if (mAchievementsPlatform == null)
                    mAchievementsPlatform = value;
                else
                    throw new System.InvalidOperationException("Achievements platform cannot be changed once already set");
            }
        }

        public static ILeaderboards Leaderboards
        {
            get
            {
                return mLeaderboardsPlatform;
            }
            set
            {
                if (mLeaderboardsPlatform == null)
                    mLeaderboardsPlatform = value;
                else
                    throw new System.InvalidOperationException("Leaderboards platform cannot be changed once already set");
            }
        }

        public static IMultiplayer Multiplayer
        {
            get
            {
                return mMultiplayerPlatform;
            }
            set
            {
                if (mMultiplayerPlatform == null)
                    mMultiplayerPlatform = value;
                else
                    throw new System.InvalidOperationException("Multiplayer platform cannot be changed once already set");
            }
        }
        /// <summary>
        /// Contains the user for the PLATFORM. This might be different than the user
        /// for the "Game Platform". This SHOULD be available
        /// very early on in the initialization of the IBasePlatform.
        /// </summary>
        public static IUser MainUser
        {
            get
            {
                if (!initialized)
                    return null;

                return Base.MainUser;
            }
        }

        /// <summary>
        /// An array of IUser objects needed for things like split-screen
        /// controls with different keys/buttons that player something.
        /// </summary>
        /// <value>The users.</value>
        public static IUser[] Users
        {
            get
            {
                if (!initialized)
                    return null;

                return Base.GetUsers();
            }
        }

        private static Platform s_instance = null;
        public static Platform Instance
        {
            get
            {
                return s_instance ?? new GameObject("PlatformManager").AddComponent<Platform>();
            }
        }

        private void Awake()
        {
            if (s_instance != null)
            {
                Destroy(gameObject);
                return;
            }
            else
                s_instance = this;

            DontDestroyOnLoad(this.gameObject);
        }

        private void OnEnable()
        {
            if (s_instance == null)
                s_instance = this;
        }

        private void OnDestroy()
        {
            if (s_instance != this)
                return;

            s_instance = null;
        }

        /// <summary>
        /// Platform class.
        /// </summary>
        public static void Initialize()
        {
			if (Base == null)
			{
				throw new System.NullReferenceException("BasePlatform cannot be null on Platform initialization");
			}
            if (initialized || initializing)
            {
                Log.Debug("Platform", "Platform class already initialized. Skipping.");
                return;
            }

            Log.Debug("Platform", "Initializing Platform class");
            initializing = true;

            if (OnBeforePlatformInitialization != null)
                OnBeforePlatformInitialization();

            Base.OnPlatformInitializationCompleted -= OnPlatformInitializationCompleted;
            Base.OnPlatformInitializationCompleted += OnPlatformInitializationCompleted;
            Base.Initialize(
                ref mSaveGamePlatform,
                ref mAchievementsPlatform,
                ref mLeaderboardsPlatform,
				ref mMultiplayerPlatform);

        }

        static bool initialized = false;
        static bool initializing = false;
        static void OnPlatformInitializationCompleted(bool success)
        {
            if (success)
                Log.Debug("Platform", "Platform initialization completed successfully");
            else
                Log.Error("Platform", "Platform initialization failed!");

            initialized = success;
            initializing = false;

            if (OnPlatformInitialized != null)
                OnPlatformInitialized(success);
        }

        private void Update()
        {
            if (OnUpdate != null)
                OnUpdate();
        }

		/// <summary>
		/// Indicates whether this instance is platform initialized.
		/// </summary>
		/// <returns><c>true</c> if this instance is platform initialized; otherwise, <c>false</c>.</returns>
        public static bool IsPlatformInitialized()
        {
            return initialized;
        }

        /// <summary>
        /// The ID fo the current platform as defined by the string name of the base platform class
        /// </summary>
        /// <returns>The current platform.</returns>
        public static string GetCurrentPlatform()
        {
            if (Base != null)
            {
                return Base.platformId;
            }
            else
                return null;
        }

        /// <summary>
        /// Gets the extension.
        /// </summary>
        /// <returns>The extension.</returns>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static T GetExtension<T>() where T:PlatformExtension
        {
            if (Base != null && Platform.IsPlatformInitialized())
            {
                return (T)Base.GetExtension();
            }
            else
                return null;
        }

        /// <summary>
        /// Unlock the given achievement by ID
        /// </summary>
        /// <param name="achievementId">Achievement identifier.</param>
        public static void UnlockAchievement(Achievements achievementId)
        {
            if (initialized == false)
            {
                Log.Error("Platform: Platform not initialized.");
                return;
            }
            if (Achievements != null)
            {
                //Let's limit achievements unlock call only when neccessary.
                if (!IsAchievementUnlocked(achievementId))
                {
                    Achievements.UnlockAchievement(achievementId);
                }
                else
                {
                    Log.Debug("Trying to unlock already unlocked achievement. Skipping");
                }
            }
            else
                Log.Error("Platform: Trying to unlock achievement, but achievements aren't enabled");
        }

        /// <summary>
        /// Determines whether the achievement is unlocked.
        /// </summary>
        /// <returns><c>true</c> if this achivement was unlocked with the given identifier; otherwise, <c>false</c>.</returns>
        /// <param name="achievementId">Achievement identifier.</param>
        public static bool IsAchievementUnlocked(Achievements achievementId)
        {
            if (initialized == false)
            {
                Log.Error("Platform: Platform not initialized.");
                return false;
            }
            if (Achievements != null)
            {
                return Achievements.IsAchievementUnlocked(achievementId);
            }
            else
            {
                Log.Error("Platform: Trying to check achievement state, but achievements aren't enabled");
                return false;
            }
        }

		/// <summary>
		/// Increments the identified achievement.
		/// </summary>
		/// <param name="achievementId">Achievement identifier.</param>
        public static void IncrementAchievement(Achievements achievementId)
        {
            if (initialized == false)
            {
                Log.Error("Platform: Platform not initialized.");
                return;
            }
            if (Achievements != null)
            {
                Achievements.IncrementAchievement(achievementId, 1);
            }
            else
                Log.Error("Platform: Trying to increment achievement, but achievements aren't enabled");
        }

        /// <summary>
        /// Tells the platform to show the achievements UI
        /// </summary>
        public static void ShowAchievements()
        {
            if (initialized == false)
            {
                Log.Error("Platform: Platform not initialized.");
                return;
            }

            if (Achievements != null)
            {
                Achievements.ShowAchievements();
            }
            else
                Log.Error("Platform: Trying to show achievements, but achievements aren't enabled");
        }

        /// <summary>
        /// Tell the platform what the current Rich Presence State is.
        /// </summary>
        /// <param name="richPresenceId">Which Rich Presence string to set.</param>
        public static void SetRichPresence(RichPresenceStrings richPresenceId)
        {
            if (initialized == false)
            {
                Log.Error("Platform: Platform not initialized.");
                return;
            }

            Base.SetRichPresence(richPresenceId);
        }

        /// <summary>
        /// Tell the platform what the current Rich Presence state for given user is.
        /// </summary>
        /// <param name="richPresenceId">Which Rich Presence state to set.</param>
        /// <param name="userId">String id of the user.</param>
        public static void SetRichPresence(RichPresenceStrings richPresenceId, string userId)
        {
            if (initialized == false)
            {
                Log.Error("Platform: Platform not initialized.");
                return;
            }

            Base.GetUser(userId).SetRichPresence(richPresenceId);
        }

        /// <summary>
        /// Tell the platform what the current Rich Presence state for a user.
        /// </summary>
        /// <param name="richPresenceId">Which Rich Presence state to set.</param>
        /// <param name="userIndex">User's Index in list. see PlatformBase.Users</param>
        public static void SetRichPresence(RichPresenceStrings richPresenceId, int userIndex)
        {
            if (initialized == false)
            {
                Log.Error("Platform: Platform not initialized.");
                return;
            }

            Base.GetUser(userIndex).SetRichPresence(richPresenceId);
        }

        /// <summary>
        /// Reports the score to a given leaderboard
        /// </summary>
        /// <param name="score">Score.</param>
        /// <param name="leaderboard">Leaderboard.</param>
        public static void ReportScore(long score, Leaderboards leaderboard)
        {
            if (initialized == false)
            {
                Log.Error("Platform: Platform not initialized.");
                return;
            }
            if (Leaderboards != null)
            {
                Leaderboards.ReportScore(score, leaderboard);
            }
            else
                Log.Error("Platform: Trying to show rankings, but rankings aren't enabled");
        }

        /// <summary>
        /// Shows a list of all the leaderboards created.
        /// </summary>
        public static void ShowAllLeaderboards()
        {
            if (initialized == false)
            {
                Log.Error("Platform: Platform not initialized.");
                return;
            }
            if (Leaderboards != null)
            {
                Leaderboards.ShowAllLeaderboards();
            }
            else
                Log.Error("Platform: Trying to show rankings, but rankings aren't enabled");
        }

		/// <summary>
		/// Shows the named leaderboard
		/// </summary>
		/// <param name="leaderboard">Leaderboard.</param>
		public static void ShowLeaderboard(Leaderboards leaderboard)
		{
			if (initialized == false)
			{
				Log.Error("Platform: Platform not initialized.");
				return;
			}
			if (Leaderboards != null)
			{
				Leaderboards.ShowLeaderboard(leaderboard);
			}
			else
				Log.Error("Platform: Trying to show rankings, but rankings aren't enabled");
		}

        /// <summary>
        /// Write save data by filename. Don't use filename with extension. 
        /// </summary>
        /// <param name="filename">Filename.</param>
        /// <param name="data">Binary data.</param>
        public static void WriteSaveGame(string filename, byte[] data)
        {
            if (initialized == false)
            {
                Log.Error("Platform: Platform not initialized.");
                return;
            }
            if (SaveGame != null)
                SaveGame.WriteSaveGame(filename, data);
            else
                Log.Error("Platform: Trying to write gamesave, but Game Saves aren't enabled");
        }

		/// <summary>
		/// Reads gamesave data by filename. Don't use the file extension with the 
		/// filename parameter. OnSaveDataRead callback is handled. 
		/// </summary>
		/// <param name="filename">Filename.</param>
		public static void ReadSaveGame(string filename)
		{
			if (initialized == false)
			{
				Log.Error("Platform: Platform not initialized.");
				return;
			}
            if (SaveGame != null)
                SaveGame.ReadSaveGame(filename);
            else
                Log.Error("Platform: Trying to read gamesave, but Game Saves aren't enabled");
		}

        /// <summary>
        /// Deletes save data by filename. Don't use filename with extension. 
        /// </summary>
        /// <param name="filename">Filename.</param>
        public static void DeleteSaveGame(string filename)
        {
            if (initialized == false)
            {
                Log.Error("Platform: Platform not initialized.");
                return;
            }
            if (SaveGame != null)
                SaveGame.DeleteSaveGame(filename);
            else
                Log.Error("Platform: Trying to delete gamesave, but Game Saves aren't enabled");
        }

        /// <summary>
        /// Initializes the online listener.
        /// </summary>
        /// <param name="listener">Listener for multiplayer callbacks.</param>
        public static void InitializeOnlineListener(IMultiplayerListener listener)
        {
            if (initialized == false)
            {
                Log.Error("Platform: Platform not initialized.");
                return;
            }
            if (Multiplayer != null)
                Multiplayer.InitializeOnlineListener(listener);
            else
                Log.Error("Platform: Trying to initialize OnlineListener, but OnlineMultiplayer isn't enabled");
        }

		/// <summary>
		/// Resets the online listener.
		/// </summary>
		public static void ResetOnlineListener()
		{
			if (initialized == false)
			{
				Log.Error("Platform: Platform not initialized.");
				return;
			}
			if (Multiplayer != null)
				Multiplayer.ResetOnlineListener();
			else
				Log.Error("Platform: Trying to initialize OnlineListener, but OnlineMultiplayer isn't enabled");
		}

        /// <summary>
        /// Creates the quick-match.
		/// ExclusiveBitMask example: 
		///		Mode A bit mask: 0 <= X <= 9   	= 0x00000003FF
		///		Mode B bit mask: 10 <= X <= 19 	= 0x000FFC00
		///		Mode C bit mask: 20 <= X <= 30 	= 0x7FF00000
        /// </summary>
        /// <remarks>
        /// SetExclusiveUseBitMask in Steamworks executes a bitwise AND operation on conflict
        /// </remarks>
        /// <param name="roomProperties">Minimum players, max players and game mode of the room.</param>
		/// <param name="ExclusiveBitMask">Bit mask separating distinct game modes.</param>
		public static void QuickMatch(MultiplayerRoomProperties roomProperties, ulong ExclusiveBitMask = 0)
		{
			if (initialized == false)
			{
				Log.Error("Platform: Platform not initialized.");
				return;
			}
			if (Multiplayer != null)
				Multiplayer.QuickMatch(roomProperties, ExclusiveBitMask);
			else
				Log.Error("Platform: Trying to start a quick match, but OnlineMultiplayer isn't enabled");
		}

		/// <summary>
		/// Disconnect from multiplayer room. 
		/// </summary>
		public static void Disconnect()
		{
			if (initialized == false)
			{
				Log.Error("Platform: Platform not initialized.");
				return;
			}
			if (Multiplayer != null)
				Multiplayer.Disconnect();
			else
				Log.Error("Platform: Trying to disconnect, but OnlineMultiplayer isn't enabled");
		}

		public static void SendData(bool reliable, string participantId, byte[] data)
		{
			if (initialized == false)
			{
				Log.Error("Platform: Platform not initialized.");
				return;
			}
			if (Multiplayer != null)
				Multiplayer.SendData(reliable, participantId, data);
			else
				Log.Error("Platform: Trying to send online data, but OnlineMultiplayer isn't enabled");
		}

		public static void BroadcastData(bool reliable, byte[] data)
		{
			if (initialized == false)
			{
				Log.Error("Platform: Platform not initialized.");
				return;
			}
			if (Multiplayer != null)
				Multiplayer.BroadcastData(reliable, data);
			else
				Log.Error("Platform: Trying to broadcast data, but OnlineMultiplayer isn't enabled");
		}

		public static bool IsRoomConnected()
		{
			if (initialized == false)
			{
				Log.Error("Platform: Platform not initialized.");
				return false;
			}
			if (Multiplayer != null)
				return Multiplayer.IsRoomConnected();
			else
			{
				Log.Error("Platform: Trying to check if room is connected, but OnlineMultiplayer isn't enabled");
				return false;
			}
		}

		public static string[] GetConnectedParticipants()
		{
			if (initialized == false)
			{
				Log.Error("Platform: Platform not initialized.");
                return new string[0];
			}
			if (Multiplayer != null)
				return Multiplayer.GetConnectedParticipants();
			else
			{
				Log.Error("Platform: Trying to get connected participants, but OnlineMultiplayer isn't enabled");
                return new string[0];
			}
		}

		public static string GetParticipantUserName (string participantId)
		{
			if (initialized == false)
			{
				Log.Error("Platform: Platform not initialized.");
				return string.Empty;
			}
			if (Multiplayer != null)
				return Multiplayer.GetParticipantUserName (participantId);
			else {
				Log.Error ("Platform: Trying to get paticipant's username, but OnlineMultiplayer isn't enabled");
				return string.Empty;
			}
		}

		public static string GetSelfParticipantId()
		{
			if (initialized == false)
			{
				Log.Error("Platform: Platform not initialized.");
				return string.Empty;
			}
			if (Multiplayer != null)
				return Multiplayer.GetSelfParticipantId ();
			else {
				Log.Error ("Platform: Trying to get local participant id, but OnlineMultiplayer isn't enabled");
				return string.Empty;
			}
		}
	}
}
