using System.Collections.Generic;
using UnityEngine;

namespace Zenbevan {
	/// <summary>
	/// Scores interface: class to implement the leaderboards/achievements of different partner portals.
	/// </summary>
	public abstract class ScoresInterface
	{
		public abstract void SendHighscore (string leaderboardId, long score);
		public abstract void UnlockAchievement (string achievementId);
		public abstract void ShowLeaderboards ();
	}

	/// <summary>
	/// This class allows easy building of platorm-specific behaviours
	/// </summary>
	public class ScoresManager : MonoBehaviour	{
		/// <summary>
		/// Instances of the score platforms.
		/// </summary>
		protected List<ScoresInterface> mInstances = new List<ScoresInterface>();

		/// <summary>
		/// The singleton of this call
		/// </summary>
		static ScoresManager instance = null;
		/// <summary>
		/// Custom access property for the singleton object.
		/// </summary>
		public static ScoresManager Instance
		{
			get
			{
				Debug.Log ("Before anytghing");
				if(instance == null) {
					instance = (ScoresManager)FindObjectOfType(typeof(ScoresManager));
					Debug.Log ("Trying to get with FindObjectsOfType");
					if(instance == null) {
						Debug.Log ("Trying to create a new one...");
						GameObject go = new GameObject("ScoreManager");
						instance = go.AddComponent<ScoresManager>();
					}
				}
				return instance;
			}
		}
		 
		/// <summary>
		/// Awake this instance. Only 1 scores interface must be used per game execution.
		/// </summary>
		void Awake () {
			DontDestroyOnLoad(gameObject);
			name = "ScoresManager";
			OnAwake ();
		}

		/// <summary>
		/// Called when the Awake method is called. 
		/// Same as implementing Awake in child classes.
		/// </summary>
		protected virtual void OnAwake () {
		}

		/// <summary>
		/// Adds the statistics implementation to the list of statistics engines.
		/// </summary>
		/// <param name="si">Platform-specific statistics implementation.</param>
		public virtual void AddScoreImplementation (ScoresInterface si) {
			mInstances.Add (si);
		}

		/// <returns>The statistics implementation.</returns>
		public virtual List<ScoresInterface> GetScoreImplementation () {
			return mInstances;
		}

		/// <summary>
		/// Sends an hightscore automatically for every platform-impl inside an account
			/// without him knowing it, and making life easier.
		/// Example: leaderboardId = 0783920 and score user = 1000 with preprocessor to change the Leaderboard
		/// if you are on Android or IOS.
		/// </summary>
		/// <param name="leaderboardId">Leaderboard identifier.</param>
		/// <param name="score">Score of the user.</param>
		public virtual void SendHighscore (string leaderboardId, long score) {
			foreach (ScoresInterface SI in mInstances) {
				SI.SendHighscore (leaderboardId, score);
			}
		}

		/// <summary>
		/// Unlocks an achievement automatically in every platform-impl, without the user knowing it. 
		/// </summary>
		/// <param name="achievementId">Achievement identifier.</param>
		public virtual void UnlockAchievement (string achievementId) {
			foreach (ScoresInterface SI in mInstances) {
				SI.UnlockAchievement(achievementId);
			}
		}
												 
		 
		/// <summary>
		/// Shows the leaderboards automatically in every supported platform.
		/// </summary>
		public virtual void ShowLeaderboards() {
			foreach(var e in mInstances) {
				e.ShowLeaderboards();
			}
		}
	}
}
