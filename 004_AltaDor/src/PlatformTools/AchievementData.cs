using UnityEngine;

namespace PlatformTools
{
    public static class AchievementData {
        public static Achievement[]GetArray()
        {
            return new Achievement[]{
                new Achievement("Fail_all_one_turn","ACHIEVEMENT_ID_PLACEHOLDER_1"),
                new Achievement("Defeat_moolk","ACHIEVEMENT_ID_PLACEHOLDER_2"),
                new Achievement("Kill_100_dinammite", 100,"ACHIEVEMENT_ID_PLACEHOLDER_3"),
                new Achievement("kill_100_kassandra", 100, "ACHIEVEMENT_ID_PLACEHOLDER_4"),
                new Achievement("kill_100_fightonator", 100, "ACHIEVEMENT_ID_PLACEHOLDER_5"),
                new Achievement("kill_100_vinnie", 100, "ACHIEVEMENT_ID_PLACEHOLDER_6"),
                new Achievement("kill_100_xraptor", 100, "ACHIEVEMENT_ID_PLACEHOLDER_7"),
                new Achievement("kill_100_moolk", 100, "ACHIEVEMENT_ID_PLACEHOLDER_8"),
                new Achievement("perfect_one_turn","ACHIEVEMENT_ID_PLACEHOLDER_9"),
                new Achievement("complete_1000_attacks", 1000, "ACHIEVEMENT_ID_PLACEHOLDER_10")
            };
        }
    }

    /// <summary>
    /// Class which represents an achievement in the game
    /// </summary>
    public class Achievement {
        //!	Name of the Achievement
        public string name;
        //!	Googleplay internal id
        public string googlePlayId = string.Empty;
        //!	does this achievement have a max value?
        public bool incremental;
        //!	is this achievement achieved?
        public bool achieved = false;

        private int m_incrementalValue;
        private int m_incrementalMaxValue;


        //!	Steam id
        public string steamId = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlatformTools.Achievement"/> class.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="incrementalMaxValue">Max Value. If goal is 0, this will be a regular achievement</param>
        /// <param name="googlePlayId">Google Play identifier.</param>
        public Achievement(string name, int incrementalMaxValue, string googlePlayId) {
            this.name = name;
            if (incrementalMaxValue > 0) {
                this.incremental = true;
                this.incrementalMaxValue = incrementalMaxValue;
            } else {
                this.incremental = false;
                this.incrementalMaxValue = 0;
            }
            this.googlePlayId = googlePlayId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlatformTools.Achievement"/> class.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="googlePlayId">Google Play identifier.</param>
        public Achievement(string name, string googlePlayId) {
            this.name = name;
            this.incremental = false;
            this.googlePlayId = googlePlayId;
        }


        public int incrementalValue {
            get { return m_incrementalValue;  }
            set {
                if (incremental) {
                    if (value >= incrementalMaxValue) {
                        achieved = true;
                    }
                    if (value <= incrementalMaxValue) {
                        m_incrementalValue = value;
                    } else {
                        m_incrementalValue = incrementalMaxValue;
                    }
                }
            }
        }

        public int incrementalMaxValue {
            get { return m_incrementalMaxValue; } 
            set {
                if (value > 0) {
                    incremental = true;
                    m_incrementalMaxValue = value;
                }
            }
        }
    }

    public struct OnlineRoomProperties {
        public uint MinPlayers;
        public uint MaxPlayers;
        public uint GameMode;

        public OnlineRoomProperties(uint minPlayers, uint maxPlayers, uint gameMode) {
            MinPlayers = minPlayers;
            MaxPlayers = maxPlayers;
            GameMode = gameMode;
        }
    }
}
