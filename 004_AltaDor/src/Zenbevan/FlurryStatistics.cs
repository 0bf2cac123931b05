/*
 * Adapts Flurry event tracking to StatisticsInterface. It picks an Android, iOS or log-only
 * backend from the runtime platform and forwards each call to it.
 */
using UnityEngine;

namespace Zenbevan {
	public class FlurryStatistics : StatisticsInterface {
		FlurryBase platformImpl;

		string flurryId = string.Empty;

		public FlurryStatistics(string key) {
			if(Application.platform == RuntimePlatform.Android) {
				platformImpl = new FlurryAndroid();
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer) {
				platformImpl = new FlurryIOS();
			}
			else {
				platformImpl = new FlurryDummy ();
			}
			flurryId = key;
			// Configure runs during construction with the stored key, so the backend is set up
			// before any event is sent.
			Configure ();
		}

		public override void TrackEvent (string name, bool timed) {
			platformImpl.TrackEvent (name, timed);
		}

		public override void TrackEvent (string name, System.Collections.Generic.Dictionary<string, string> parameters, bool timed) {
			platformImpl.TrackEvent (name, parameters, timed);
		}

		public override void EndTimedEvent (string name, System.Collections.Generic.Dictionary<string, string> parameters) {
			platformImpl.EndTimedEvent (name, parameters);
		}

		/// <summary>
		/// The pause and resume hooks do nothing here, so the backend's OnStart and OnStop are not
		/// reached through this class.
		/// </summary>
		public override void OnStart () {
		}

		public override void OnStop () {
		}

		public void Configure () {
			platformImpl.Configure (flurryId);
		}
	}
}
