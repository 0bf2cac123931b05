/*
 * Adapts Google Analytics to StatisticsInterface. It selects an Android, iOS or log-only backend
 * from the runtime platform and configures it with the key during construction.
 */
using UnityEngine;

namespace Zenbevan {
	public class GoogleAnalytics : StatisticsInterface {
		AnalyticsBase platformImpl;

		string analyticsId = string.Empty;

		public GoogleAnalytics(string key) {
			if(Application.platform == RuntimePlatform.Android) {
				platformImpl = new AnalyticsAndroid();
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer) {
				platformImpl = new AnalyticsIOS();
			}
			else {
				platformImpl = new AnalyticsDummy ();
			}
			analyticsId = key;
			Configure ();
		}
		
		public override void TrackEvent (string name, bool timed) {
			platformImpl.TrackEvent (name);
		}

		/// <summary>
		/// Only the event name reaches the backend; the parameters and the timed flag are dropped.
		/// </summary>
		public override void TrackEvent (string name, System.Collections.Generic.Dictionary<string, string> parameters, bool timed) {
			platformImpl.TrackEvent (name);
		}
		
		/// <summary>
		/// Ending timed events and the pause hooks do nothing for this service.
		/// </summary>
		public override void EndTimedEvent (string name, System.Collections.Generic.Dictionary<string, string> parameters) {
		}
		
		public override void OnStart () {
		}
		
		public override void OnStop () {
		}
		
		public void Configure () {
			platformImpl.Configure (analyticsId);
		}
	}
}
