/*
 * Copies the feature flags and per-platform choices set on this component into Platform's static
 * fields, then starts Platform initialization.
 */
using UnityEngine;
namespace PlatformTools
{
    /// <summary>
    /// Simple script to instantiate Platform and set Platform variables prior to platform Initialization
    /// </summary>
    public class PlatformToolsManager : MonoBehaviour
    {
        public bool AchievementsEnabled = false;
        public bool RankingsEnabled = false;
        public bool OnlineMultiplayerEnabled = false;
        public bool SocialLoginEnabled = false;
        public bool SaveGameEnabled = false;

        public Platforms EditorPlatform;
        public Platforms StandalonePlatform = Platforms.Steam;
        public Platforms AndroidPlatform = Platforms.GooglePlay;
        public Platforms IosPlatform = Platforms.GameCenter;
        public Platforms WindowsMetroPlatform = Platforms.XboxLive;

        /// <summary>
        /// Every field must be assigned before Initialize runs, because platform selection reads
        /// the per-platform fields and manager setup reads SocialLoginEnabled and
        /// AchievementsEnabled.
        /// </summary>
        void Start() {
            Platform.AchievementsEnabled = AchievementsEnabled;
            Platform.RankingsEnabled = RankingsEnabled;
            Platform.OnlineMultiplayerEnabled = OnlineMultiplayerEnabled;
            Platform.SocialLoginEnabled = SocialLoginEnabled;
            Platform.SaveGameEnabled = SaveGameEnabled;

            Platform.EditorPlatform = EditorPlatform;
            Platform.StandalonePlatform = StandalonePlatform;
            Platform.AndroidPlatform = AndroidPlatform;
            Platform.IosPlatform = IosPlatform;
            Platform.WindowsMetroPlatform = WindowsMetroPlatform;

            // Once Platform is initialized, a later call skips setup, so values copied by a second
            // instance of this component do not change which manager was chosen.
            Platform.Initialize();
        }
    }
}
