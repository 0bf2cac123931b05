/*
 * Leaderboard and achievement front end that picks a platform implementation in its constructor
 * and configures it with the given key. On Android each call goes to a Java plugin object through
 * JNI. On iOS a LeaderboardsIOS is created, and other platforms get a logging-only class.
 */
using UnityEngine;

namespace Zenbevan
{
    public class DefaultLeaderboards : ScoresInterface
    {
        /// <summary>
        /// Set once by the constructor; every public method forwards to it.
        /// </summary>
        LeaderboardsBase platformImpl;

        public DefaultLeaderboards(string key)
        {
            if(Application.platform == RuntimePlatform.Android)
                platformImpl = new LeaderboardsAndroid();
            else if(Application.platform == RuntimePlatform.IPhonePlayer)
                platformImpl = new LeaderboardsIOS();
            else
                platformImpl = new LeaderboardsDummy();

            // Configure runs right after the choice, so the platform code gets the key before any
            // score or achievement call.
            Configure(key);
		}

		public override void SendHighscore(string leaderboardId, long score)
		{
			platformImpl.SendHighscore(leaderboardId, score);
		}
		
		public override void UnlockAchievement(string achievementId)
		{
			platformImpl.UnlockAchievement(achievementId);
		}
		
		public override void ShowLeaderboards()
		{
			platformImpl.ShowLeaderboards();
		}
        
        /// <summary>
        /// Public, so the key can be sent to the platform code again after construction.
        /// </summary>
        public void Configure(string key)
        {
            platformImpl.Configure(key);
        }
	}

	/// <summary>
	/// Operations each platform class provides; DefaultLeaderboards only forwards to them.
	/// </summary>
	internal abstract class LeaderboardsBase
	{
		public abstract void SendHighscore(string leaderboardId, long score);
		public abstract void UnlockAchievement(string achievementId);
		public abstract void ShowLeaderboards();
        public abstract void Configure(string key);
	}

	/// <summary>
	/// Used on platforms other than Android and iOS; each operation only logs its arguments.
	/// </summary>
	internal class LeaderboardsDummy : LeaderboardsBase
	{
		public LeaderboardsDummy(){}
		
		public override void SendHighscore(string leaderboardId, long score)
		{
			Debug.Log("[LeaderboardsDummy] SendHighscore to " + leaderboardId + " with score " + score);
		}
		
		public override void UnlockAchievement(string achievementId)
		{
			Debug.Log("[LeaderboardsDummy] UnlockAchievement " + achievementId);
		}
		
		public override void ShowLeaderboards()
		{
			Debug.Log("[LeaderboardsDummy] ShowLeaderboards");
		}

        public override void Configure(string key)
        {
            Debug.Log("[LeaderboardsDummy] Configure with key " + key);
        }
	}

	/// <summary>
	/// Each operation resolves the plugin's Java class, gets its shared object from the static
	/// GetInstance and calls a method of the same name. The using blocks dispose both the class and
	/// object wrappers. Off Android it only logs a warning.
	/// </summary>
	internal class LeaderboardsAndroid : LeaderboardsBase
	{
		public LeaderboardsAndroid(){}
		
		public override void SendHighscore(string leaderboardId, long score)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				// Disables JNI helper debug logging before calling into Java.
				AndroidJNIHelper.debug = false;
				
				using(AndroidJavaClass jc = new AndroidJavaClass("com.belledor.zenbevan.UnityLeaderboard.LeaderboardImpl"))
				using(AndroidJavaObject activity = jc.CallStatic<AndroidJavaObject>("GetInstance"))
				{
					// The long score is passed as a Java long, so the Java method must take a
					// matching long parameter.
					activity.Call("SendHighscore", leaderboardId, score);
				}
			}
			else
			{
				Debug.LogWarning("GoogleLeaderboards plugin only works in mobile, not in editor");
			}
		}
		
		public override void UnlockAchievement(string achievementId)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				AndroidJNIHelper.debug = false;
				
				using(AndroidJavaClass jc = new AndroidJavaClass("com.belledor.zenbevan.UnityLeaderboard.LeaderboardImpl"))
				using(AndroidJavaObject activity = jc.CallStatic<AndroidJavaObject>("GetInstance"))
				{
					activity.Call("UnlockAchievement", achievementId);
				}
			}
			else
			{
				Debug.LogWarning("GoogleLeaderboards plugin only works in mobile, not in editor");
			}
		}
		
		public override void ShowLeaderboards()
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				AndroidJNIHelper.debug = false;
				
				using(AndroidJavaClass jc = new AndroidJavaClass("com.belledor.zenbevan.UnityLeaderboard.LeaderboardImpl"))
				using(AndroidJavaObject activity = jc.CallStatic<AndroidJavaObject>("GetInstance"))
				{
					activity.Call("ShowLeaderboards");
				}
			}
			else
			{
				Debug.LogWarning("GoogleLeaderboards plugin only works in mobile, not in editor");
			}
		}

        public override void Configure(string key)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJNIHelper.debug = false;

                using (AndroidJavaClass jc = new AndroidJavaClass("com.belledor.zenbevan.UnityLeaderboard.LeaderboardImpl"))
                using (AndroidJavaObject activity = jc.CallStatic<AndroidJavaObject>("GetInstance"))
                {
                    activity.Call("Configure", key);
                }
            }
            else
            {
                Debug.LogWarning("GoogleLeaderboards plugin only works in mobile, not in editor");
            }
        }
	}
}
