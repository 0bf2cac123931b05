 /*
  * Holds leaderboard identifier strings in a shared, writable static array.
  */
 namespace PlatformTools
{
    public  static class LeaderboardsData {
        public  static string[] LeaderboardsId= new string[]{"LEADERBOARD_ID_PLACEHOLDER_1",
                                    "LEADERBOARD_ID_PLACEHOLDER_2"};

    }
}
