/*
 * Builds the platform services from type names stored on this component and hands them to the
 * static Platform class. Each Build…PlatformType property converts between a serialized type name
 * and a System.Type. InitializePlatform creates the base instance, passing BuildAdditionalData
 * when the base type asks for it through RequireAdditionalData, then creates the optional
 * services, and calls Platform.Initialize last. Start keeps one manager alive across scenes,
 * applies log settings, and relays Platform's static initialization callbacks as UnityEvents.
 * Platform's service setters throw once a value is set, so InitializePlatform can succeed only
 * once per run.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using AltaDor.Platform.Internal;

namespace AltaDor.Platform
{
    public class PlatformManager : MonoBehaviour
    {
        // These entries support cross-platform builds
        [SerializeField]
        private string s_AndroidBasePlatformType;
        [SerializeField]
        private string s_AndroidAchievementsPlatformType;
        [SerializeField]
        private string s_AndroidLeaderboardsPlatformType;
        [SerializeField]
        private string s_AndroidSavegamePlatformType;
        [SerializeField]
        private string s_AndroidMultiplayerPlatformType;

        public ScriptableObject EditorAdditionalData;
        /// <summary>
        /// This asset goes to the base platform's constructor only when the base type has
        /// RequireAdditionalData with a non-null data type.
        /// </summary>
        public ScriptableObject BuildAdditionalData;

        /// <summary>
        /// The setter stores value.ToString(), or null for null; the getter resolves that name with
        /// Type.GetType, which returns null rather than throwing when the name does not resolve.
        /// </summary>
        public System.Type BuildBasePlatformType
        {
            get
            {
                if (s_AndroidBasePlatformType != null)
                {
                    return System.Type.GetType(s_AndroidBasePlatformType);
                }
                return null;
            }
            set
            {
                string tValue = null;
                if (value != null)
                    tValue = value.ToString();

                s_AndroidBasePlatformType = tValue;
            }
        }
        /// <summary>
        /// Same name-to-Type round trip as the base property; a null result leaves
        /// Platform.Achievements unset.
        /// </summary>
        public System.Type BuildAchievementsPlatformType
        {
            get
            {
                if (s_AndroidAchievementsPlatformType != null)
                {
                    return System.Type.GetType(s_AndroidAchievementsPlatformType);
                }
                return null;
            }
            set
            {
                string tValue = null;
                if (value != null)
                    tValue = value.ToString();

                s_AndroidAchievementsPlatformType = tValue;
            }
        }
        /// <summary>
        /// Resolved the same way; null leaves Platform.Leaderboards unset.
        /// </summary>
        public System.Type BuildLeaderboardsPlatformType
        {
            get
            {
                if (s_AndroidLeaderboardsPlatformType != null)
                {
                    return System.Type.GetType(s_AndroidLeaderboardsPlatformType);
                }
                return null;
            }
            set
            {
                string tValue = null;
                if (value != null)
                    tValue = value.ToString();

                s_AndroidLeaderboardsPlatformType = tValue;
            }
        }
        /// <summary>
        /// Resolved the same way; null leaves Platform.SaveGame unset.
        /// </summary>
        public System.Type BuildSavegamePlatformType
        {
            get
            {
                if (s_AndroidSavegamePlatformType != null)
                {
                    return System.Type.GetType(s_AndroidSavegamePlatformType);
                }
                return null;
            }
            set
            {
                string tValue = null;
                if (value != null)
                    tValue = value.ToString();

                s_AndroidSavegamePlatformType = tValue;
            }
        }
        /// <summary>
        /// Resolved the same way; null leaves Platform.Multiplayer unset.
        /// </summary>
        public System.Type BuildMultiplayerPlatformType
        {
            get
            {
                if (s_AndroidMultiplayerPlatformType != null)
                {
                    return System.Type.GetType(s_AndroidMultiplayerPlatformType);
                }
                return null;
            }
            set
            {
                string tValue = null;
                if (value != null)
                    tValue = value.ToString();

                s_AndroidMultiplayerPlatformType = tValue;
            }
        }

        /// <summary>
        /// When false, nothing is created until some caller runs InitializePlatform.
        /// </summary>
        public bool InitializeOnStart = true;
        public LogLevel logLevel = LogLevel.LogWarn;
        public LogTarget logTarget = LogTarget.Log;

        public UnityEvent OnBeforePlatformInitialization;
        public UnityEvent OnPlatformInitialized;

        /// <summary>
        /// Start takes this from the same GameObject and sets enabled on it at once, so an
        /// OnScreenLog component must be present there.
        /// </summary>
        static OnScreenLog onScreenLog = null;
        /// <summary>
        /// Static and never cleared here: the first manager to reach Start claims it, and every
        /// later one destroys its own GameObject before subscribing any handlers.
        /// </summary>
        static bool instantiated = false;

        void Start()
        {
            //This exists in case the user has left this script attached to a primed prefab
            if (instantiated)
            {
                Destroy(gameObject);
                return;
            }

            instantiated = true;
            DontDestroyOnLoad(this.gameObject);

            onScreenLog = GetComponent<OnScreenLog>();
            onScreenLog.enabled = false;

            Log.DebugLevel = this.logLevel;
            Log.LogTarget = this.logTarget;

            // Subscribed before InitializePlatform runs, so the callback raised inside
            // Platform.Initialize already reaches OnBeforePlatformInitialization.
            Platform.OnPlatformInitialized += OnPlatformInitializedHandler;
            Platform.OnBeforePlatformInitialization += OnBeforePlatformInitializationHandler;

            // For every other log target the on-screen log stays disabled.
            if (this.logTarget == LogTarget.Log)
            {
                onScreenLog.enabled = true;
            }

            // Should we initialize right away, or wait for a manual Init
            if (InitializeOnStart)
            {
                InitializePlatform();
            }
        }

        public void InitializePlatform()
        {
            // The base type must resolve: a null here makes Attribute.GetCustomAttribute throw
            // ArgumentNullException before anything is created.
            System.Type TBasePlatformType = BuildBasePlatformType;
            System.Type TAchievementsPlatformType = BuildAchievementsPlatformType;
            System.Type TLeaderboardsPlatformType = BuildLeaderboardsPlatformType;
            System.Type TSavegamePlatformType = BuildSavegamePlatformType;
            System.Type TMultiplayerPlatformType = BuildMultiplayerPlatformType;
            UnityEngine.ScriptableObject ExtraData = BuildAdditionalData;

            // Check whether the type requires additional data, and supply it if required
            RequireAdditionalData requiresAdditionalData =
                    (RequireAdditionalData)Attribute.GetCustomAttribute(TBasePlatformType, typeof(RequireAdditionalData));
            object[] paramArgs;

            // For a base type marked with RequireAdditionalData, paramArgs is {
            // BuildAdditionalData }, so its constructor must take one parameter that accepts that
            // ScriptableObject; otherwise null selects the parameterless constructor.
            if ((requiresAdditionalData != null) && (requiresAdditionalData.requiredDataType != null))
            {
                paramArgs = new object[] { ExtraData };
            }
            else
                paramArgs = null;

            // Create the class that implements the base platform
            Platform.Base = (IBasePlatform)Activator.CreateInstance(TBasePlatformType, paramArgs);

            // Each optional service is created through its parameterless constructor, and only
            // when its type resolved.
            if (TAchievementsPlatformType != null)
            {
                Platform.Achievements = (IAchievements)Activator.CreateInstance(TAchievementsPlatformType);
            }

            if (TLeaderboardsPlatformType != null)
            {
                Platform.Leaderboards = (ILeaderboards)Activator.CreateInstance(TLeaderboardsPlatformType);
            }

            if (TSavegamePlatformType != null)
            {
                Platform.SaveGame = (ISaveGame)Activator.CreateInstance(TSavegamePlatformType);
            }

            if (TMultiplayerPlatformType != null)
            {
                Platform.Multiplayer = (IMultiplayer)Activator.CreateInstance(TMultiplayerPlatformType);
            }

            // Called last because Platform.Initialize passes the service fields by reference to
            // the base's Initialize, so they must already hold these instances.
            Platform.Initialize();
        }

        void OnPlatformInitializedHandler(bool success)
        {
            Log.Debug("PlatformManager", "OnPlatformInitialized!!");
            // On failure no UnityEvent is raised; Platform itself logs the error.
            if (success)
            {
                OnPlatformInitialized.Invoke();
            }
        }
        void OnBeforePlatformInitializationHandler()
        {
            Log.Debug("PlatformManager", "OnBeforeInitialization!!");
            OnBeforePlatformInitialization.Invoke();
        }

    }
}
