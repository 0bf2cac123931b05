/*
 * Declares the core platform contract: an initialize step that can supply the save, achievement,
 * leaderboard and multiplayer services, an event for when initialization completes, user lookup
 * and rich presence states.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace AltaDor.Platform
{
    public interface IBasePlatform
    {
        event Platform.PlatformInitializedDelegate OnPlatformInitializationCompleted;

        string platformId { get; }

        PlatformExtension GetExtension();

        /// <summary>
        /// These parameters are passed by ref so the implementation can replace the caller's
        /// service references with its own objects.
        /// </summary>
        void Initialize(
            ref ISaveGame        SaveGame,
            ref IAchievements    Achievements,
            ref ILeaderboards    Leaderboards,
            ref IMultiplayer     Multiplayer);

        IUser MainUser { get; }

        IUser[] GetUsers();

        void SetRichPresence(RichPresenceStrings richPresenceId);

        /// <summary>
        /// Users can be looked up either by id string or by index.
        /// </summary>
        IUser GetUser(string UserId);

        IUser GetUser(int userIndex);
    }
    public enum RichPresenceStrings
    {
        IN_MAIN_MENU,
        IN_WATCHING_INTRO,
        IN_PLAYING_SURVIVAL,
        IN_PLAYING_VERSUS,
        IN_PLAYING_TUTORIAL,
        IN_FACING_GYROCOPTER,
        IN_FACING_MOLEMAN,
        IN_FACING_SPIDER,
        IN_FACING_TITAN,
        IN_FACING_TWINS,
        IN_PLAYING_01,
        IN_PLAYING_11,
        IN_PLAYING_21,
        IN_PLAYING_31,
        IN_PLAYING_41
    }
}
