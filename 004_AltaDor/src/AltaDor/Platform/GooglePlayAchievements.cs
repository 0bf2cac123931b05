#if GOOGLEPLAY
/*
 * Keeps a local array of achievement records, indexed by the Achievements enum value, in step with
 * Play Games. Initialize fills the array from AchievementData and subscribes to login, so
 * completed flags are refreshed from the server after each sign-in. Unlock and increment report to
 * Play Games only while the main user is logged in. IsAchievementUnlocked answers from the local
 * array without any network call.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

using Achievement = AltaDor.Platform.Internal.Achievement;

namespace AltaDor.Platform
{
	[RequireBase(typeof(GooglePlayPlatform))]
	public class GooglePlayAchievements : IAchievements
	{
		private Achievement[] mAchievements;

		public Achievement[] achievements { get { return mAchievements; } set {mAchievements = value;} }
		
		public GooglePlayAchievements() { }
		
		public void Initialize()
		{
			// The array order must match the Achievements enum, because every lookup indexes it
			// with the enum's integer value.
			achievements = AchievementData.GetArray();
			
			Platform.OnUserLoggedIn += OnUserLogged;
		}

		private void OnUserLogged(string user)
		{
			// The load is asynchronous, so local flags stay as loaded from AchievementData until
			// loadUserAchievements runs.
			PlayGamesPlatform.Instance.LoadAchievements(loadUserAchievements);
		}

		private void loadUserAchievements(IAchievement[] achievements)
		{
			// Matches server entries to local records by ApiId. Server entries with no local match
			// are ignored, and local records with no server entry keep their flag.
			for (int i = 0; i < achievements.Length; i++){
				for (int j = 0; j < this.achievements.Length; j++){
					if(this.achievements[j].ApiId == achievements[i].id)
						this.achievements[j].achieved = achievements[i].completed;
				}	
			}
		}

		public virtual void UnlockAchievement(Achievements achievementId)
		{
			if(Platform.MainUser.UserIsLogged()) {
				Achievement localAchievement = achievements[(int) achievementId];
				// Marked achieved locally at once, before the server answers, and it stays set
				// even if the report fails.
				localAchievement.achieved = true;

                string achievementName = localAchievement.name;
				// Progress 100 reports the achievement as fully completed.
				Social.ReportProgress(localAchievement.ApiId, 100F, delegate(bool success) {
					if (success) 
						Log.Debug("Platform [GooglePlay]: Achievement Unlocked: "+ achievementName);
					else
						Log.Error("Platform [GooglePlay]: Error unlocking achievement " + achievementName);
				});
				
				achievements[(int) achievementId] = localAchievement;
            }
            else
                Log.Warn("Platform [GooglePlay]: Can't unlock achievement if user is not logged in");
		}

		public virtual void IncrementAchievement(Achievements achievementId, int quantity)
		{
			if(Platform.MainUser.UserIsLogged()) {
				Achievement localAchievement = achievements[(int) achievementId];
				
				// Incrementing never changes the local achieved flag, so IsAchievementUnlocked
				// stays false until a later login reload.
				if(localAchievement.incremental) {

                    string achievementName = localAchievement.name;
					PlayGamesPlatform.Instance.IncrementAchievement(localAchievement.ApiId, quantity, delegate(bool success) {
						if(success)
                            Log.Debug("Platform [GooglePlay]: Achievement incremented: " + achievementName);
						else
                            Log.Error("Platform [GooglePlay]: Error incrementing achievement " + achievementName);
					});
					
					achievements[(int) achievementId] = localAchievement;
				}
                else
                    Log.Warn("Platform [GooglePlay]: Trying to increment non-incremental achievement. Skipping.");
			}
            else
                Log.Warn("Platform [GooglePlay]: Can't unlock achievement if user is not logged in");
		}

		public virtual bool IsAchievementUnlocked(Achievements achievementId)
        {
            return achievements[(int)achievementId].achieved;
        }

		public virtual void ShowAchievements()
		{
			if(Platform.MainUser.UserIsLogged())
		    	PlayGamesPlatform.Instance.ShowAchievementsUI();
            else
                Log.Warn("Platform [GooglePlay]: Can't show achievements if user is not logged in");
		}
	}
}
#endif
