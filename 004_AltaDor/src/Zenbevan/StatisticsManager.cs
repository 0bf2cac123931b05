using UnityEngine;
using System.Collections.Generic;

namespace Zenbevan {
	/// <summary>
	/// Statistics interface. Every statistics manager class should derive from this to work.
	/// </summary>
	public abstract class StatisticsInterface {
		public abstract void TrackEvent (string name, bool timed);
		public abstract void TrackEvent (string name, Dictionary<string, string> parameters, bool timed);
		public abstract void EndTimedEvent (string name, Dictionary<string, string> parameters);

		public abstract void OnStart ();
		public abstract void OnStop ();
	}

	/// <summary>
	/// Statistics manager. Should be generated before beginning of the game, if it's Awake()-ed
	/// it might loose implementations.
	/// </summary>
	public class StatisticsManager : Singleton<StatisticsManager> {
		/// <summary>
		/// Statistics implementations
		/// </summary>
		protected List<StatisticsInterface> mInstances = new List<StatisticsInterface>();

		protected override void OnAwake () {
			base.OnAwake();
			name = "StatisticsManager";
		}

		/// <summary>
		/// Initializes the statistics engine instance. Must be called before generating any event.
		/// </summary>
		public void AddStatistics (StatisticsInterface si) {
			mInstances.Add (si);
		}
				
		/// <summary>
		/// Tracks an event on the statistics engine whithout parameters
		/// </summary>
		/// <param name="name">Name of the event, sets its id.</param>
		/// <param name="timed">If set to <c>true</c> timed.</param>
		public void TrackEvent (string name, bool timed) {
			if(StatisticsEnabled) {
				foreach (var si in mInstances) {
					si.TrackEvent (name, timed);
				}
			}
		}
		
		/// <summary>
		/// Tracks an event on the statistics engine with parameters
		/// </summary>
		/// <param name="name">Name of the event.</param>
		/// <param name="parameters">Parameters of the event.</param>
		/// <param name="timed">If set to <c>true</c> timed.</param>
		public void TrackEvent (string name, Dictionary<string, string> parameters, bool timed) {
			if(StatisticsEnabled) {
				foreach(var si in mInstances) {
					si.TrackEvent (name, parameters, timed);
				}
			}
		}

		public void EndTimedEvent (string name, Dictionary<string, string> parameters) {
			if(StatisticsEnabled) {
				foreach(var si in mInstances) {
					si.EndTimedEvent (name, parameters);
				}
			}
		}

		public void OnApplicationPause (bool paused) {
			if(paused) {
				foreach (var si in mInstances) {
					si.OnStop();
				}
			}
			else {
				foreach (var si in mInstances) {
					si.OnStart();
				}
			}
		}
		
		public bool StatisticsEnabled { set; get; }
	}
}
