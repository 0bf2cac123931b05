using UnityEngine;
using System;

namespace PlatformTools
{
    /// <summary>
    /// Class meant to abstract dealing with multiple platforms' APIs. Platform independant.
    /// </summary>
    public class Platform: MonoBehaviour
    {
        private static IPlatform platformManager;
        static bool initialized;

        public static bool AchievementsEnabled = false;
        public static bool RankingsEnabled = false;
        public static bool OnlineMultiplayerEnabled = false;
        public static bool SocialLoginEnabled = false;
        public static bool SaveGameEnabled = false;

        public static Platforms EditorPlatform = Platforms.Disabled;
        public static Platforms StandalonePlatform = Platforms.Disabled;
        public static Platforms AndroidPlatform = Platforms.Disabled;
        public static Platforms IosPlatform = Platforms.Disabled;
        public static Platforms WindowsMetroPlatform = Platforms.Disabled;
        static Platforms CurrentPlatform = Platforms.Disabled;

        public UpdateEvent OnUpdate;

        private static Platform s_instance;

        public static Platform Instance {
            get {
                return s_instance ?? new GameObject("PlatformManager").AddComponent<Platform>();
            }
        }

        void Awake() {
            if (s_instance != null) {
                Destroy(gameObject);
                return;
            } else {
                s_instance = this;
            }

            DontDestroyOnLoad(gameObject);
        }

        void OnEnable() {
            if (s_instance == null) {
                s_instance = this;
            }
        }
        
        void OnDestroy() {
            if (s_instance != this) {
                return;          
            }
            s_instance = null;
        }

        public static void Initialize(Type customPlatformManagerType) {
            Log.Debug("PlatformTools: Initializing custom platform by type.");
            platformManager = (IPlatform)Activator.CreateInstance(customPlatformManagerType);
            CurrentPlatform = Platforms.Custom;
            Initialize();
        }

        public static void Initialize(IPlatform customPlatformManager) {
            Log.Debug("PlatformTools: Initializing custom platform instance.");
            platformManager = customPlatformManager;
            CurrentPlatform = Platforms.Custom;
            Initialize();
        }

        public static void Initialize() {
            if (initialized) {
                Log.Debug("PlatformTools: Platform class already initialized. Skipping.");
                return;
            } else {
                Log.Debug("PlatformTools: Initializing Platform class");

                if (CurrentPlatform != Platforms.Custom) {
#if UNITY_EDITOR
                    CurrentPlatform = EditorPlatform;
#elif UNITY_IOS
                    CurrentPlatform = IosPlatform;
#elif UNITY_WSA
                    CurrentPlatform = WindowsMetroPlatform;
#elif UNITY_STANDALONE
                    CurrentPlatform = StandalonePlatform;
#else
                    CurrentPlatform = AndroidPlatform;
#endif
                }

                setPlatformManager(CurrentPlatform);
            }
        }

        void Update () {
            if (OnUpdate != null)
                OnUpdate();
		}

        static void setPlatformManager(Platforms platform) {
            switch (platform) {
                case Platforms.GameCenter: {
                        Log.Debug("PlatformTools: Platform not implemented. Defaulting to dummy");
                        platformManager = new DummyPlatformManager(); 
                        break;
                    }
                case Platforms.GooglePlay: {
                        platformManager = new GooglePlayPlatformManager();
                        break;
                    }
                case Platforms.Steam: {
                        Log.Debug("PlatformTools: Platform not implemented. Defaulting to dummy");
                        platformManager = new DummyPlatformManager(); 
                        break;
                    }
                case Platforms.XboxLive: {
                        Log.Debug("PlatformTools: Platform not implemented. Defaulting to dummy");
                        platformManager = new DummyPlatformManager(); 
                        break;
                    }
                case Platforms.PlayerprefsDummy: {
                        platformManager = new DummyPlatformManager(); 
                        break;
                    }
                case Platforms.Disabled: {
                        Log.Debug("PlatformTools: Running on a disabled platform. Disabling all options");
                        platformManager = null; 
                        AchievementsEnabled = false;
                        RankingsEnabled = false;
                        OnlineMultiplayerEnabled = false;
                        SocialLoginEnabled = false;
                        SaveGameEnabled = false;
                        break;
                    }
                case Platforms.Custom: {
                        break;
                    }
                default: {
                        Log.Debug("PlatformTools: Unknown Platform");
                        platformManager = null; break;
                    }
            }

            if (platformManager != null) {
                if (SocialLoginEnabled)
                    platformManager.InitializeLogin();
                if (AchievementsEnabled)
                    platformManager.InitializeAchievements();

                initialized = true;
                Log.Debug("PlatformTools: Platform initialization completed");
            } else {
                Log.Error("PlatformTools: Platform not set. Couldn't initialize.");
            }
        }

        public static bool IsPlatformInitialized() {
            return initialized;
        }

        public static Platforms GetCurrentPlatform() {
            return CurrentPlatform;        
        }

        /// <summary>
        /// Unlocks the achievement.
        /// </summary>
        /// <param name="achievementId">Achievement identifier.</param>
        public static void UnlockAchievement(Achievements achievementId) {
            if (!initialized) { Log.Error("PlatformTools: Platform not initialized."); return; }
            if (AchievementsEnabled) {
                if (!IsAchievementUnlocked(achievementId)) {
                    platformManager.UnlockAchievement(achievementId);
                } else {
                    Log.Debug("Trying to unlock already unlocked achievement. Skipping");
                }
            } else {
                Log.Error("PlatformTools: Trying to unlock achievement, but achievements aren't enabled");
            }
        }

        public static bool IsAchievementUnlocked(Achievements achievementId) {
            if (!initialized) { Log.Error("PlatformTools: Platform not initialized."); return false; }
            if (AchievementsEnabled) {
                return platformManager.IsAchievementUnlocked(achievementId);
            } else {
                Log.Error("PlatformTools: Trying to check achievement state, but achievements aren't enabled");
                return false;
            }
        }	

        /// <summary>
        /// Automatically increments achievement by one. Trimmed to max achievement's value.
        /// </summary>
        /// <param name="achievementId">Achievement identifier.</param>
        public static void IncrementAchievement(Achievements achievementId) {
            if (!initialized) { Log.Error("PlatformTools: Platform not initialized."); return; }
            if (AchievementsEnabled) {
                platformManager.IncrementAchievement(achievementId, 1);
            } else {
                Log.Error("PlatformTools: Trying to increment achievement, but achievements aren't enabled");
            }
        }

        public static void ShowAchievements() {
            if (!initialized) { Log.Error("PlatformTools: Platform not initialized."); return; }
            if (AchievementsEnabled) {
                platformManager.ShowAchievements();
            } else {
                Log.Error("PlatformTools: Trying to show achievements, but achievements aren't enabled");
            }
        }

        public static void ShowAllLeaderboards() {
            if (!initialized) { Log.Error("PlatformTools: Platform not initialized."); return; }
            if (RankingsEnabled) {
                platformManager.ShowAllLeaderboards();
            } else {
                Log.Error("PlatformTools: Trying to show rankings, but rankings aren't enabled");
            }
        }

        public static void ShowLeaderboard(Leaderboards leaderboard) {
            if (!initialized) { Log.Error("PlatformTools: Platform not initialized."); return; }
            if (RankingsEnabled) {
                platformManager.ShowLeaderboard(leaderboard);
            } else {
                Log.Error("PlatformTools: Trying to show rankings, but rankings aren't enabled");
            }
        }

        public static void ReportScore(long score, Leaderboards leaderboard) {
            if (!initialized) { Log.Error("PlatformTools: Platform not initialized."); return; }
            if (RankingsEnabled) {
                platformManager.ReportScore(score, leaderboard);
            } else {
                Log.Error("PlatformTools: Trying to show rankings, but rankings aren't enabled");
            }
        }

        /// <summary>
        /// Login the user
        /// </summary>
        /// <param name="loginCallback">function called when the login operation ends.</param>
        public static void LogIn(Action<bool> loginCallback = null) {
            if (!initialized) { Log.Error("PlatformTools: Platform not initialized."); return; }
            if (SocialLoginEnabled) {
                platformManager.LogIn(loginCallback);
            } else {
                Debug.Log("PlatformTools: Trying to log in, but Login isn't enabled");
            }
        }

        public static void LogOut() {
            if (!initialized) { Log.Error("PlatformTools: Platform not initialized."); return; }
            if (SocialLoginEnabled) {
                platformManager.LogOut();
            } else {
                Debug.Log("PlatformTools: Trying to log out, but Login isn't enabled");
            }
        }

        public static bool UserIsLogged() {
            if (!initialized) { Log.Error("PlatformTools: Platform not initialized."); return false; }
            if (SocialLoginEnabled) {
                return platformManager.UserIsLogged();
            } else {
                Debug.Log("PlatformTools: Trying to check if user is logged, but Login isn't enabled");
                return false;
            }
        }

        public static string GetUserName() {
            if (!initialized) { Log.Error("PlatformTools: Platform not initialized."); return string.Empty; }
            if (SocialLoginEnabled) {
                return platformManager.GetUserName();
            } else {
                Debug.Log("PlatformTools: Trying to get username, but Login isn't enabled");
                return string.Empty;
            }
        }

        public static string GetUserId () {
            if (!initialized) { Log.Error("PlatformTools: Platform not initialized."); return string.Empty; }
            if (SocialLoginEnabled) {
                return platformManager.GetUserId();
            } else {
                Debug.Log("PlatformTools: Trying to get user ID, but Login isn't enabled");
                return string.Empty;
            }
        }

        public static void LoadUserAvatar(Action<UnityEngine.Texture2D> onAvatarLoaded) {
            if (!initialized) { Log.Error("PlatformTools: Platform not initialized."); return; }
            if (SocialLoginEnabled) {
                platformManager.LoadUserAvatar(onAvatarLoaded);
            } else {
                Debug.Log("PlatformTools: Trying to get user texture, but Login isn't enabled");
            }        
        }

        public static void WriteSaveGame(string filename, byte[] data, TimeSpan timePlayed, Action<bool> callback = null) {
            if (!initialized) { Log.Error("PlatformTools: Platform not initialized."); return; }
            if (SaveGameEnabled) {
                platformManager.WriteSaveGame(filename, data, timePlayed, callback);
            } else {
                Log.Error("PlatformTools: Trying to write gamesave, but Game Saves aren't enabled");
            }        
        }

        public static void ReadSaveGame(string filename, Action<bool, byte[]> callback) {
            if (!initialized) { Log.Error("PlatformTools: Platform not initialized."); return; }
            if (SaveGameEnabled) {
                platformManager.ReadSaveGame(filename, callback);
            } else {
                Log.Error("PlatformTools: Trying to read gamesave, but Game Saves aren't enabled");
            }        
        }

        /// <summary>
        /// Initializes the online listener. Cannot be avoided because some platforms need this functions to function.
        /// </summary>
        /// <param name="listener">Listener.</param>
        public static void InitializeOnlineListener(IOnlinePlatformListener listener) {
            if (!initialized) { Log.Error("PlatformTools: Platform not initialized."); return; }
            if (OnlineMultiplayerEnabled) {
                 platformManager.InitializeOnlineListener(listener);
            } else {
                Log.Error("PlatformTools: Trying to initialize OnlineListener, but OnlineMultiplayer isn't enabled");
            }
        }

        public static void ResetOnlineListener() {
            if (!initialized) { Log.Error("PlatformTools: Platform not initialized."); return; }
            if (OnlineMultiplayerEnabled) {
                platformManager.ResetOnlineListener();
            } else {
                Log.Error("PlatformTools: Trying to initialize OnlineListener, but OnlineMultiplayer isn't enabled");
            }
        }

        public static void QuickMatch(OnlineRoomProperties roomProperties, ulong ExclusiveBitMask = 0) {
            if (!initialized) { Log.Error("PlatformTools: Platform not initialized."); return; }
            if (OnlineMultiplayerEnabled) {
                platformManager.QuickMatch(roomProperties, ExclusiveBitMask);
            } else {
                Log.Error("PlatformTools: Trying to start a quick match, but OnlineMultiplayer isn't enabled");
            }
        }
        
        public static void Disconnect() {
            if (!initialized) { Log.Error("PlatformTools: Platform not initialized."); return; }
            if (OnlineMultiplayerEnabled) {
                platformManager.Disconnect();
            } else {
                Log.Error("PlatformTools: Trying to disconnect, but OnlineMultiplayer isn't enabled");
            }
        }

        /// <summary>
        /// Sends data to a given participant.
        /// </summary>
        /// <param name="reliable">If true, the data will be broadcast using by using ReliableMessaging (slower).</param>
        /// <param name="participantId">Participant identifier.</param>
        /// <param name="data">Data. Max 1400 bytes</param>
        public static void SendData(bool reliable, string participantId, byte[] data) {
            if (!initialized) { Log.Error("PlatformTools: Platform not initialized."); return; }
            if (OnlineMultiplayerEnabled) {
                platformManager.SendData(reliable, participantId, data);
            } else {
                Log.Error("PlatformTools: Trying to send online data, but OnlineMultiplayer isn't enabled");
            }
        }

        /// <summary>
        /// Broadcasts data to all connected room participants
        /// </summary>
        /// <param name="reliable">If true, the data will be broadcast using by using ReliableMessaging (slower).</param>
        /// <param name="data">Data. Max 1400 bytes</param>
        public static void BroadcastData (bool reliable, byte[] data) {
            if (!initialized) { Log.Error("PlatformTools: Platform not initialized."); return; }
            if (OnlineMultiplayerEnabled) {
                platformManager.BroadcastData(reliable, data);
            } else {
                Log.Error("PlatformTools: Trying to broadcast data, but OnlineMultiplayer isn't enabled");
            }
        }

        public static bool IsRoomConnected() {
            if (!initialized) { Log.Error("PlatformTools: Platform not initialized."); return false; }
            if (OnlineMultiplayerEnabled) {
                return platformManager.IsRoomConnected();
            } else {
                Log.Error("PlatformTools: Trying to check if room is connected, but OnlineMultiplayer isn't enabled");
                return false;
            }
        }

        public static string [] GetConnectedParticipants() {
            if (!initialized) { Log.Error("PlatformTools: Platform not initialized."); return new string[0]; }
            if (OnlineMultiplayerEnabled) {
                return platformManager.GetConnectedParticipants();
            } else {
                Log.Error("PlatformTools: Trying to get connected participants, but OnlineMultiplayer isn't enabled");
                return new string[0];
            }
        }

        public static string GetParticipantUserName(string participantId) {
            if (!initialized) { Log.Error("PlatformTools: Platform not initialized."); return string.Empty; }
            if (OnlineMultiplayerEnabled) {
                return platformManager.GetParticipantUserName(participantId);
            } else {
                Log.Error("PlatformTools: Trying to get paticipant's username, but OnlineMultiplayer isn't enabled");
                return string.Empty;
            }
        }

        public static string GetSelfParticipantId () {
            if (!initialized) { Log.Error("PlatformTools: Platform not initialized."); return string.Empty; }
            if (OnlineMultiplayerEnabled) {
                return platformManager.GetSelfParticipantId();
            } else {
                Log.Error("PlatformTools: Trying to get local participant id, but OnlineMultiplayer isn't enabled");
                return string.Empty;
            }
        }

        public delegate void UpdateEvent();
    }
}
