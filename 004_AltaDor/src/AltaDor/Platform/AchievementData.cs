/*
 * The achievements table for the AltaDor.Platform layer, in Achievements enum order. It is read from
 * PlatformTools.AchievementData, so both platform layers share one list of names, goals and Play
 * Games ids (the id becomes ApiId). The one-turn feats, which this version's match increments, get
 * a goal of one.
 */
using Achievement = AltaDor.Platform.Internal.Achievement;

namespace AltaDor.Platform
{
    public static class AchievementData
    {
        public static Achievement[] GetArray()
        {
            PlatformTools.Achievement[] table = PlatformTools.AchievementData.GetArray();
            Achievement[] achievements = new Achievement[table.Length];
            for (int i = 0; i < table.Length; i++)
            {
                bool oneTurnFeat = i == (int)Achievements.FailAllOneTurn || i == (int)Achievements.PerfectOneTurn;
                achievements[i] = new Achievement(table[i].name, oneTurnFeat ? 1 : table[i].incrementalMaxValue);
                achievements[i].ApiId = table[i].googlePlayId;
            }
            return achievements;
        }
    }
}
