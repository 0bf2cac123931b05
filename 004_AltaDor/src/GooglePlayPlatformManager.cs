/*
 * Bridges the game's IPlatform calls to Google Play Games. The constructor configures and
 * activates the Play Games platform. LogIn authenticates, then copies the player's achievement
 * states into the local AchievementArray that InitializeAchievements fills. Achievement,
 * leaderboard and saved-game calls check the userIsLogged flag that LogIn and LogOut maintain, and
 * they log a warning or error instead of calling the service when it is false. For multiplayer,
 * QuickMatch registers this object as the room listener, and each room callback is forwarded to
 * the IOnlinePlatformListener stored by InitializeOnlineListener.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.SavedGame;
using System;
using PlatformTools;

/// <summary>
/// Implements RealTimeMultiplayerListener as well as IPlatform so that QuickMatch can hand itself
/// to the real-time client; the room callbacks at the bottom of the class are that listener's
/// methods.
/// </summary>
public class GooglePlayPlatformManager : RealTimeMultiplayerListener, IPlatform
{
    
    /// <summary>
    /// Callback from the latest LoadUserAvatar call; UpdateLoadAvatar invokes it once, when the
    /// download finishes.
    /// </summary>
    private Action<Texture2D> avatarLoadedCallback;
    /// <summary>
    /// Pending avatar download. It is non-null only from LoadUserAvatar until UpdateLoadAvatar sees
    /// it finished, which is what lets later polls skip work after disposal.
    /// </summary>
    private WWW webImageLoader;
    /// <summary>
    /// Texture the downloaded avatar is decoded into; this same object is passed to the callback.
    /// </summary>
    private Texture2D userAvatar;
    /// <summary>
    /// Local login state, set only by the LogIn callback and by LogOut; the guarded methods read it
    /// instead of asking the service.
    /// </summary>
    private bool userIsLogged = false;

    /// <summary>
    /// Local achievement table, indexed by the integer value of the Achievements enum. It stays
    /// null until InitializeAchievements runs, so achievement methods that reach it before then
    /// throw.
    /// </summary>
    private PlatformTools.Achievement[] AchievementArray;
    /// <summary>
    /// Receiver for room events. While it is null, each room callback logs an error and drops the
    /// event, and QuickMatch refuses to start.
    /// </summary>
    private IOnlinePlatformListener onlinePlatformListener;

    /// <summary>
    /// InitializeInstance comes before Activate so the activated platform uses this configuration.
    /// Activate makes Play Games the active Social provider, which is why UnlockAchievement can
    /// report through Social.ReportProgress.
    /// </summary>
    public GooglePlayPlatformManager()
    {
        Log.Debug("PlatformTools [GooglePlay]: Initializing GooglePlay platform.");
        
        PlayGamesClientConfiguration config;
        // Saved games are enabled in the client only when Platform.SaveGameEnabled is set;
        // WriteSaveGame and ReadSaveGame go through the SavedGame client this configuration
        // governs.
        if (PlatformTools.Platform.SaveGameEnabled)
        {
            config = (new PlayGamesClientConfiguration.Builder()).EnableSavedGames().Build();
        }
        else
        {
            config = (new PlayGamesClientConfiguration.Builder()).Build();
        }

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

    }

    public virtual void InitializeAchievements()
    {
        // The array's order has to match the Achievements enum, because every lookup indexes it
        // with (int)achievementId; for example, Kill100Dynamite reads element 2.
        AchievementArray = AchievementData.GetArray();
    }

    /// <summary>
    /// Callback for LoadAchievements after login: copies each service entry's completed flag onto
    /// the local entry whose googlePlayId equals its id. Service entries with no local match are
    /// ignored, and local entries with no match keep their value. The nested scan costs service
    /// entries times local entries comparisons, so 10 by 10 gives 100.
    /// </summary>
    private void loadUserAchievements(IAchievement[] achievements)
    {
        for (int i = 0; i < achievements.Length; ++i)
        {
            for (int j = 0; j < AchievementArray.Length; ++j)
            {
                if (AchievementArray[j].googlePlayId == achievements [i].id)
                {
                    // Assigning through the array index writes the element in place, so this works
                    // even if the element type is a struct.
                    AchievementArray [j].achieved = achievements [i].completed;
                }
            }
        }
    }


    /// <summary>
    /// Acts only while logged in. The local flag is set at once and stays set whatever the service
    /// result, which the callback only logs.
    /// </summary>
    public virtual void UnlockAchievement(Achievements achievementId)
    {
        if (UserIsLogged())
        {
            // The element is read into a local, changed, and written back below; this keeps the
            // change in the array even when the element type is a struct.
            var achievement = AchievementArray[(int)achievementId];
            achievement.achieved = true;
            // Captured for the asynchronous callback, which may run after this method returns.
            string achievementName = achievement.name;

            // A progress of 100 reports the achievement as fully completed.
            Social.ReportProgress(achievement.googlePlayId, 100, (bool success) =>
            {
                if(success){
                    Log.Debug("PlatformTools [GooglePlay]: Achievement Unlocked: " + achievementName);
                }
                else{
                    Log.Error("PlatformTools [GooglePlay]: Error unlocking achievement " + achievementName);
                }
            });
                
            AchievementArray[(int)achievementId] = achievement;

        }
        else
        {
            Log.Warn("PlatformTools [GooglePlay]: Can't unlock achievement if user is not logged in");
        }

    }

    /// <summary>
    /// Sends the increment only for entries marked incremental. The local achieved flag is not
    /// touched here, so IsAchievementUnlocked does not reflect it until a later LogIn reloads
    /// states or UnlockAchievement is called.
    /// </summary>
    public virtual void IncrementAchievement(Achievements achievementId, int quantity)
    {
        if (UserIsLogged())
        {
            var achievement = AchievementArray[(int)achievementId];
            if (achievement.incremental)
            {
                    
                string achievementName = achievement.name;
                // quantity goes to the service unchanged; calls made through IPlatform default it
                // to 1.
                PlayGamesPlatform.Instance.IncrementAchievement(
                    achievement.googlePlayId, quantity, (bool success) =>
                {
                    if (success)
                    {
                        Log.Debug("PlatformTools [GooglePlay]: Achievement incremented: " + achievementName);
                    }
                    else
                    {
                        Log.Error("PlatformTools [GooglePlay]: Error incrementing achievement " + achievementName);
                    }
                });

                AchievementArray[(int)achievementId] = achievement;

            }
            else
            {
                Log.Warn("PlatformTools [GooglePlay]: Trying to increment non-incremental achievement. Skipping.");
            }
        }
        else
        {
            Log.Warn("PlatformTools [GooglePlay]: Can't unlock achievement if user is not logged in");
        } 

    }

    /// <summary>
    /// Reads only the local table, which holds the states loaded at LogIn plus local unlocks; it
    /// answers even when logged out.
    /// </summary>
    public virtual bool IsAchievementUnlocked(Achievements achievementId)
    {
        return AchievementArray[(int)achievementId].achieved;
    }


    public virtual void ShowAchievements()
    {
        if (UserIsLogged())
        {
            PlayGamesPlatform.Instance.ShowAchievementsUI();
        }
        else
        {
            Log.Warn("PlatformTools [GooglePlay]: Can't show achievements if user is not logged in");
        }
    }

    public virtual void ShowAllLeaderboards()
    {
        if (UserIsLogged())
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }
        else
        {
            Log.Warn("PlatformTools [GooglePlay]: Can't show leaderboards if user is not logged in");
        }
    }

    /// <summary>
    /// The Leaderboards value indexes LeaderboardsData.LeaderboardsId, so Online reads element 0
    /// and Survival reads element 1.
    /// </summary>
    public virtual void ShowLeaderboard(Leaderboards leaderboard)
    {
        if (UserIsLogged())
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI(LeaderboardsData.LeaderboardsId[(int)leaderboard]);
        }
        else
        {
            Log.Warn("PlatformTools [GooglePlay]: Can't show leaderboards if user is not logged in");
        }
    }

    public virtual void ReportScore(long score, Leaderboards leaderboard)
    {
        if (UserIsLogged())
        {
            // No completion callback is passed, so neither success nor failure of the score report
            // is observed.
            PlayGamesPlatform.Instance.ReportScore(score, LeaderboardsData.LeaderboardsId[(int)leaderboard], null);
        }
        else
        {
            Log.Warn("PlatformTools [GooglePlay]: Can't report leaderboard score if user is not logged in");
        }
    }


    public virtual void InitializeLogin()
    {
    }

    /// <summary>
    /// Authenticates with the service. On success it marks the user logged in and starts loading
    /// achievement states into the local table. The optional callback gets the same success value
    /// in both branches.
    /// </summary>
    public virtual void LogIn(Action<bool> loginCallback = null)
    {
        PlayGamesPlatform.Instance.Authenticate((bool success) =>
        {
            if (success)
            {
                Log.Debug("PlatformTools [GooglePlay]: User successfully logged in");
                userIsLogged = true;
                // Relies on InitializeAchievements having run, since loadUserAchievements walks
                // AchievementArray.
                PlayGamesPlatform.Instance.LoadAchievements(loadUserAchievements);
            }
            else
            {
                Log.Warn("PlatformTools [GooglePlay]: User failed to log in");
                // A failed attempt also clears the flag, so a failed re-login leaves the manager
                // logged out.
                userIsLogged = false;
            }

            if (loginCallback != null)
            {
                loginCallback(success);
            }
        });
    }

    /// <summary>
    /// Clears only the login flag; AchievementArray keeps the states loaded during the last login.
    /// </summary>
    public virtual void LogOut()
    {
        Log.Debug("PlatformTools [GooglePlay]: User logged out");
        PlayGamesPlatform.Instance.SignOut();
        userIsLogged = false;
    }

    public virtual bool UserIsLogged()
    {

        return userIsLogged;
    }

    /// <summary>
    /// GetUserName and GetUserId ask the service directly and do not consult userIsLogged.
    /// </summary>
    public virtual string GetUserName()
    {
        return PlayGamesPlatform.Instance.GetUserDisplayName();
    }

    public virtual string GetUserId()
    {
        return PlayGamesPlatform.Instance.GetUserId();
    }

    /// <summary>
    /// Starts downloading the user's image and hooks UpdateLoadAvatar into the per-frame update; a
    /// new call replaces the stored callback and loader.
    /// </summary>
    public virtual void LoadUserAvatar(Action<Texture2D> callback)
    {
        avatarLoadedCallback = callback;

        webImageLoader = new WWW(PlayGamesPlatform.Instance.GetUserImageUrl());
        Platform.Instance.OnUpdate += UpdateLoadAvatar;
    }


    /// <summary>
    /// Polled from Platform.Instance.OnUpdate until the download is done. It then decodes the
    /// image, hands over the texture, disposes the loader and unsubscribes, so polling stops.
    /// </summary>
    private void UpdateLoadAvatar()
    {
        if (webImageLoader != null && webImageLoader.isDone)
        {
            // The 1 by 1 size is only initial, because LoadImageIntoTexture resizes the texture to
            // the downloaded image; the arguments request ARGB32, mipmaps and linear color space.
            userAvatar = new Texture2D(1, 1, TextureFormat.ARGB32, true, true);
            webImageLoader.LoadImageIntoTexture(userAvatar);
            avatarLoadedCallback(userAvatar);

            webImageLoader.Dispose();
            webImageLoader = null;
            Platform.Instance.OnUpdate -= UpdateLoadAvatar;
        }
    }

    /// <summary>
    /// Writes through the saved-game client in two asynchronous steps, open and then commit; the
    /// callback reports true only when both succeed.
    /// </summary>
    public virtual void WriteSaveGame(string filename, byte[] data, TimeSpan timePlayed, Action<bool> callback = null)
    {
        // Without a login, the callback, if any, gets false immediately and nothing is opened.
        if (!userIsLogged)
        {
            Log.Error("PlatformTools [GooglePlay]: Can't write save files if user is not logged in");
            if (callback != null) callback(false);
            return;
        }

        // An empty delegate lets the nested callbacks below call it without null checks.
        if (callback == null) callback = delegate { };

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        Log.Debug("PlatformTools [GooglePlay]: Opening save file for writing");


        // ReadCacheOrNetwork allows a cached copy, and UseOriginal settles any conflict by keeping
        // the original version.
        savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork,
        ConflictResolutionStrategy.UseOriginal, (SavedGameRequestStatus openFileStatus, ISavedGameMetadata game) =>
            {
                if (openFileStatus == SavedGameRequestStatus.Success)
                {
                    Log.Debug("PlatformTools [GooglePlay]: File opened. Writing.");

                    SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
                    // Played time is the only metadata changed. The builder call returns the
                    // updated builder, so its result is reassigned.
                    builder = builder.WithUpdatedPlayedTime(timePlayed);
                    
                    savedGameClient.CommitUpdate(game, builder.Build(), data, (writeFileStatus, savedGame) =>
                        {
                            if (writeFileStatus == SavedGameRequestStatus.Success)
                            {
                                Log.Debug("PlatformTools [GooglePlay]: Write completed. File saved succesfully.");
                                callback(true);
                            }
                            else
                            {
                                Log.Error("PlatformTools [GooglePlay]: Write failed.");
                                callback(false);
                            }
                        });

                }
                else
                {
                    Log.Error("PlatformTools [GooglePlay]: Failed to open save file.");
                    callback(false);
                }
             });
    }



    /// <summary>
    /// Mirrors WriteSaveGame, with an open followed by ReadBinaryData. The callback is invoked
    /// without a null check here, so it has to be supplied.
    /// </summary>
    public virtual void ReadSaveGame(string filename, Action<bool, byte[]> callback)
    {
        if (!userIsLogged)
        {
            Log.Error("PlatformTools [GooglePlay]: Can't read save files if user is not logged in");
            // Failures before any read pass an empty array rather than null.
            callback(false, new byte[0]);
            return;
        }

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        Log.Debug("PlatformTools [GooglePlay]: Opening save file for reading");

        savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseOriginal, (SavedGameRequestStatus openFileStatus, ISavedGameMetadata game) =>
            {
                if (openFileStatus == SavedGameRequestStatus.Success)
                {
                    Log.Debug("PlatformTools [GooglePlay]: File opened. Reading.");

                    savedGameClient.ReadBinaryData(game, ((readFileStatus, data) =>
                    {
                        if (readFileStatus == SavedGameRequestStatus.Success)
                        {
                            Log.Debug("PlatformTools [GooglePlay]: File read succesfully.");
                            callback(true, data);
                        }
                        else
                        {
                            Log.Error("PlatformTools [GooglePlay]: Failed to read file.");
                            // On a failed read, the data the client returned is passed on as is
                            // rather than replaced with an empty array.
                            callback(false, data);
                        }
                    }));
                 }
                 else
                 {
                    Log.Error("PlatformTools [GooglePlay]: Failed to open file.");
                    callback(false, new byte[0]);
                }
            });
    }



    /// <summary>
    /// The stored listener receives every room callback below, and QuickMatch needs it set first.
    /// </summary>
    public virtual void InitializeOnlineListener(IOnlinePlatformListener listener)
    {
        Log.Debug("PlatformTools [GooglePlay]: Online Platform listener initialized");
        onlinePlatformListener = listener;
    }
    public virtual void ResetOnlineListener()
    {
        onlinePlatformListener = null;
    }

    public virtual void QuickMatch(OnlineRoomProperties roomProperties, ulong ExclusiveBitMask)
    {
        if (onlinePlatformListener == null)
        {
            Log.Error("PlatformTools [GooglePlay]: Trying to start quick match without initializing Online Listener");
            return;
        }

        Log.Debug("PlatformTools [GooglePlay]: Initializing Quick Match");
        // The client counts opponents, excluding the local player, hence the minus one: MinPlayers
        // 2 and MaxPlayers 4 become 1 to 3 opponents. GameMode is passed as the match variant.
        PlayGamesPlatform.Instance.RealTime.CreateQuickGame(roomProperties.MinPlayers - 1, roomProperties.MaxPlayers - 1, roomProperties.GameMode, ExclusiveBitMask, this);
    }

    public virtual void Disconnect()
    {
        Log.Debug("PlatformTools [GooglePlay]: Disconnecting from room");
        // The client reports leaving through OnLeftRoom, which forwards OnConnectionClosed to the
        // listener.
        PlayGamesPlatform.Instance.RealTime.LeaveRoom();   
    }

    public virtual void SendData(bool reliable, string participantId, byte[] data)
    {
        Log.Debug("PlatformTools [GooglePlay]: Sending data to participant " + participantId);
        // reliable selects reliable or unreliable delivery on the service.
        PlayGamesPlatform.Instance.RealTime.SendMessage(reliable, participantId, data);
    }

    public virtual void BroadcastData(bool reliable, byte[] data)
    {
        Log.Debug("PlatformTools [GooglePlay]: Broadcasting data to all participants");
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(reliable, data);
    }

    public virtual bool IsRoomConnected()
    {
        return PlayGamesPlatform.Instance.RealTime.IsRoomConnected();
    }

    /// <summary>
    /// Copies only the participant IDs out of the client's list; an empty list gives an empty
    /// array.
    /// </summary>
    public virtual string[] GetConnectedParticipants()
    {
        
        Participant[] participants =  PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants().ToArray();
        string[] participantIds = new string[participants.Length];

        for (int i =0; i < participants.Length; ++i)
        {
            participantIds[i] = participants[i].ParticipantId;
        }

        return participantIds;
    }

    public virtual string GetParticipantUserName(string participantId)
    {
        return PlayGamesPlatform.Instance.RealTime.GetParticipant(participantId).DisplayName;
    }

    public virtual string GetSelfParticipantId()
    {
        return PlayGamesPlatform.Instance.RealTime.GetSelf().ParticipantId;
    }

    public void OnRoomSetupProgress(float percent)
    {
        // This is called when the Room is being Setup.
        if (onlinePlatformListener == null)
        {
            Log.Error("PlatformTools [GooglePlay]: Received online callback, but there's no platform listener initialized to send it");
            return;
        }

        Log.Debug("PlatformTools [GooglePlay]: Room Setup progress reported: " + percent.ToString());

        // Only values strictly between 0 and 100 are forwarded; for example, 20 is, while 0 and
        // 100 are not. Each such report calls OnRoomConnected again, so the listener may get it
        // several times during one setup.
        if (percent > 0 && percent < 100)
        {
            onlinePlatformListener.OnRoomConnected();
        }
    }


    public void OnRoomConnected(bool success)
    {
        // This is called when room has been successfully created and everyone has joined the room.
        // If success is false, room was not setup correctly (maybe network error).

        if (onlinePlatformListener == null)
        {
            Log.Error("PlatformTools [GooglePlay]: Received online callback, but there's no platform listener initialized to send it");
            return;
        }

        // Both branches pass success through to OnRoomCompleted; only the log message differs.
        if (success)
        {
            Log.Debug("PlatformTools [GooglePlay]: Room completed.");
            onlinePlatformListener.OnRoomCompleted(success);
        }
        else
        {
            Log.Debug("PlatformTools [GooglePlay]: Room completion failed. Sending failure.");
            onlinePlatformListener.OnRoomCompleted(success);
        }
    }

    public void OnLeftRoom()
    {

        if (onlinePlatformListener == null)
        {
            Log.Error("PlatformTools [GooglePlay]: Received online callback, but there's no platform listener initialized to send it");
            return;
        }

        Log.Debug("PlatformTools [GooglePlay]: User left room.");
        onlinePlatformListener.OnConnectionClosed();
    }



    public void OnParticipantLeft(Participant participant)
    {
        // Called when a remote player has left the room.This is not called on the player that left.

        if (onlinePlatformListener == null)
        {
            Log.Error("PlatformTools [GooglePlay]: Received online callback, but there's no platform listener initialized to send it");
            return;
        }

        Log.Debug("PlatformTools [GooglePlay]: Participant left room: " + participant.ParticipantId);
        // The listener gets only the ID, through the same call OnPeersDisconnected makes for each
        // peer.
        onlinePlatformListener.OnPlayerLeftRoom(participant.ParticipantId);

    }

    public void OnPeersConnected(string[] participantIds)
    {
        if (onlinePlatformListener == null)
        {
            Log.Error("PlatformTools [GooglePlay]: Received online callback, but there's no platform listener initialized to send it");
            return;
        }

        // One OnPlayerJoinedRoom per ID, in the order the client supplied them.
        for (int i = 0; i < participantIds.Length; ++i)
        {
            Log.Debug("PlatformTools [GooglePlay]: Participant entered room: " + participantIds[i]);
            onlinePlatformListener.OnPlayerJoinedRoom(participantIds[i]);
        }
    }

    public void OnPeersDisconnected(string[] participantIds)
    {
        if (onlinePlatformListener == null)
        {
            Log.Error("PlatformTools [GooglePlay]: Received online callback, but there's no platform listener initialized to send it");
            return;
        }

        for (int i = 0; i < participantIds.Length; ++i)
        {
            Log.Debug("PlatformTools [GooglePlay]: Peer disconnected from room: " + participantIds[i]);
            onlinePlatformListener.OnPlayerLeftRoom(participantIds[i]);
        }
    }

    public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
    {
        if (onlinePlatformListener == null)
        {
            Log.Error("PlatformTools [GooglePlay]: Received online callback, but there's no platform listener initialized to send it");
            return;
        }

        Log.Debug("PlatformTools [GooglePlay]: Data Received");
        // Arguments are reordered to the listener's signature: reliability, then payload, then
        // sender.
        onlinePlatformListener.OnDataReceived(isReliable, data, senderId);
    }

}
