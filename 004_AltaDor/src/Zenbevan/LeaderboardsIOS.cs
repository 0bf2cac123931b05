using UnityEngine;

namespace Zenbevan {
	/// <summary>
	/// Leaderboards IOS: implementes the ScoreInterface for iOS using the platform.
	/// </summary>
	class LeaderboardsIOS : LeaderboardsBase {
		bool authenticate;

		/// <summary>
		/// Initializes a new instance of the <see cref="LeaderboardsIOS"/> class,
		/// needed to authenticate the player.
		/// </summary>
		public LeaderboardsIOS() {
			Social.localUser.Authenticate (delegate( bool success ) {
				if(success) {
					Debug.Log ("Authenticated, checking achievements");
					authenticate = true;
				} else {
					Debug.Log ("Failed to authenticate");
					// no-op
				}
			});

		}

		public override void SendHighscore (string leaderboardId, long score) {
			if(authenticate) {
				Social.ReportScore (score, leaderboardId, delegate (bool success) {
					if(success) {
						Debug.Log("Highscore uploaded correctly");
					}
				});
			} else {  // Not authenticated, authenticate then send highscore on success
				Social.localUser.Authenticate (delegate( bool success ) {
					if(success) {
						Debug.Log ("Authenticated, checking achievements");
						authenticate = true;
						SendHighscore(leaderboardId, score); // try to send after authenticated
					}
				});
			}
		}

		public override void UnlockAchievement (string achievementId) {
		}

		public override void ShowLeaderboards () {
			if(authenticate) {
				Social.ShowLeaderboardUI();
			} else { // not authenticated, authenticate then try to open the leaderboards
				Social.localUser.Authenticate (delegate( bool success ) {
					if(success) {
						Debug.Log ("Authenticated, checking achievements");
						authenticate = true;
						ShowLeaderboards(); // try to open after authenticated
					}
				});
			}
		}

		public override void Configure (string key)	{
			Debug.Log ("[LeaderboardsIOS] Configure with key " + key);
		}
	}
}
