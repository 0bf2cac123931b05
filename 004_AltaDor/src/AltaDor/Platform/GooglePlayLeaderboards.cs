#if GOOGLEPLAY
/*
 * Forwards leaderboard display and score reports to Play Games, each guarded by a login check that
 * logs a warning instead. Leaderboards enum values index LeaderboardsData.LeaderboardsId, so that
 * table must follow the enum order.
 */
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using LeaderboardsData = PlatformTools.LeaderboardsData;

namespace AltaDor.Platform
{
	[RequireBase(typeof(GooglePlayPlatform))]
	public class GooglePlayLeaderboards : ILeaderboards
	{
		public GooglePlayLeaderboards() { }

		public virtual void Initialize() { }

		public virtual void ShowAllLeaderboards()
		{
			if(Platform.MainUser.UserIsLogged())
				PlayGamesPlatform.Instance.ShowLeaderboardUI();
            else
                Log.Warn("Platform [GooglePlay]: Can't show leaderboards if user is not logged in");
		}

		public virtual void ShowLeaderboard(Leaderboards leaderboard)
		{
			if(Platform.MainUser.UserIsLogged())
				PlayGamesPlatform.Instance.ShowLeaderboardUI(LeaderboardsData.LeaderboardsId[(int)leaderboard]);
			else
                Log.Warn("Platform [GooglePlay]: Can't show leaderboards if user is not logged in");
		}

		public virtual void ReportScore(long score, Leaderboards leaderboard)
		{
			if(Platform.MainUser.UserIsLogged())
		    	PlayGamesPlatform.Instance.ReportScore(score, LeaderboardsData.LeaderboardsId[(int)leaderboard], null);
            else
                Log.Warn("Platform [GooglePlay]: Can't report leaderboard score if user is not logged in");
		}
	}
}
#endif
