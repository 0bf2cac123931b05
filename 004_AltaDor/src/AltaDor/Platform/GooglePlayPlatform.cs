#if GOOGLEPLAY
using System;
using System.Linq;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

namespace AltaDor.Platform
{
    /// <summary>
    /// IBasePlatform implementation backed by Google Play Games services.
    /// </summary>
    public class GooglePlayPlatform : IBasePlatform
    {
        public event Platform.PlatformInitializedDelegate OnPlatformInitializationCompleted;

        private IUser mMainUser = null;
        public IUser MainUser
        {
            get
            {
                return mMainUser;
            }
        }

        /// <summary>
        /// The builder object use to create the PlayGamesClientConfiguration used to setup the current platform.
        /// </summary>
        public PlayGamesClientConfiguration.Builder PlayGamesBuilder;

        public PlatformExtension GetExtension()
        {
            return new PlatformExtension();
        }



        /// <summary>
        /// Initialize the platform. Needs to be called before the platform is used. Is asynchronous so please listen for the OnPlatformInitializationCompleted event.
        /// </summary>
        public void Initialize(ref ISaveGame SaveGame, ref IAchievements Achievements, ref ILeaderboards Leaderboards, ref IMultiplayer Multiplayer)
        {
            mMainUser = new GooglePlayUser();
            mMainUser.Initialize(true);

            PlayGamesBuilder = new PlayGamesClientConfiguration.Builder();

            Log.Debug("GooglePlay", "Initializing GooglePlay platform.");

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

            PlayGamesPlatform.InitializeInstance(PlayGamesBuilder.Build());
            PlayGamesPlatform.Activate();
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
        /// Retrieve an user based on the user Id.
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

        public string platformId
        {
            get
            {
                return "GooglePlay";
            }
        }
    }

    /// <summary>
    /// This class can only be enabled if GooglePlayPlatform is also enabled. 
    /// </summary>
    [RequireBase(typeof(GooglePlayPlatform))]
    public class GooglePlayUser : IUser
    {
        private Action<Texture2D> avatarLoadedCallback;
        //Used to load the image from an URL asynchronously.
        private WWW webImageLoader;
        private Texture2D userAvatar;

        private bool userLogged = false;
        private bool mIsMainUser = false;

        #region IUser implementation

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
            Log.Debug("GooglePlayUser", "SetRichPresence() not implemented.");
        }

        public virtual void Login()
        {
            PlayGamesPlatform.Instance.Authenticate((success) =>
            {

                if (success)
                {
                    Log.Debug("Platform [GooglePlay]: User successfully logged in");
                    userLogged = true;
                }
                else
                {
                    Log.Warn("Platform [GooglePlay]: User failed to log in");
                    userLogged = false;
                }

                if (Platform.OnUserLoggedIn != null)
                {
                    Platform.OnUserLoggedIn(PlayGamesPlatform.Instance.GetUserId());
                }

            });
        }

        public virtual void Logout()
        {
            Log.Debug("Platform [GooglePlay]: User logged out");

            string userId = PlayGamesPlatform.Instance.GetUserId();
            PlayGamesPlatform.Instance.SignOut();

            userLogged = false;
            if (Platform.OnUserLoggedOut != null)
            {
                Platform.OnUserLoggedOut(userId);
            }
        }

        public virtual bool UserIsLogged()
        {
            return userLogged;
        }

        public virtual string GetUserName()
        {
            return PlayGamesPlatform.Instance.GetUserDisplayName();
        }

        public virtual string GetUserId()
        {
            return PlayGamesPlatform.Instance.GetUserId();
        }

        public virtual void LoadAvatar(Action<Texture2D> callback)
        {
            avatarLoadedCallback = callback;
            webImageLoader = new WWW(PlayGamesPlatform.Instance.GetUserImageUrl());
            Platform.Instance.OnUpdate += UpdateLoadAvatar;
        }

        private void UpdateLoadAvatar()
        {
            if (webImageLoader != null && webImageLoader.isDone)
            {
                userAvatar = new Texture2D(1, 1, TextureFormat.ARGB32, true, true);
                webImageLoader.LoadImageIntoTexture(userAvatar);
                avatarLoadedCallback(userAvatar);
                webImageLoader.Dispose();
                webImageLoader = null;
                Platform.Instance.OnUpdate -= UpdateLoadAvatar;
            }
        }
        #endregion
    }
}
#endif
