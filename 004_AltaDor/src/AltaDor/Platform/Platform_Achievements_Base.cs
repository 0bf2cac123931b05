/*
 * Names the game's achievements and declares the platform service that unlocks them outright or
 * advances progress, checks unlock state and shows the list.
 */
using UnityEngine;

namespace AltaDor.Platform
{
    public enum Achievements
    {
        FailAllOneTurn,
        DefeatMoolk,
        Kill100Dynamite,
        Kill100Kassandra,
        Kill100Fightonator,
        Kill100Vinnie,
        Kill100Xraptor,
        Kill100Moolk,
        PerfectOneTurn,
        Complete1000Attacks
    }

    public interface IAchievements
    {
        Internal.Achievement[] achievements { get; set; }

        void Initialize();

        /// <summary>
        /// quantity defaults to 1, so a plain call advances progress by one step.
        /// </summary>
        void IncrementAchievement(Achievements achievementId, int quantity = 1);

        void UnlockAchievement(Achievements achievementId);

        bool IsAchievementUnlocked(Achievements achievementId);

        void ShowAchievements();
    }
}
