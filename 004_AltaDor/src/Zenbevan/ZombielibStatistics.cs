/*
 * Registers Zombielib with the statistics system. The constructor picks an Android, iOS or
 * log-only backend by platform and passes it the key through Configure. Every tracking and pause
 * method is empty, so events sent here go nowhere.
 */
using UnityEngine;

namespace Zenbevan {
	public class ZombielibStatistics : StatisticsInterface {
		ZombielibBase platformImpl;
		
		string zombieCure = string.Empty;
		
		public ZombielibStatistics(string key) {
			if(Application.platform == RuntimePlatform.Android) {
				platformImpl = new ZombielibAndroid();
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer) {
				platformImpl = new ZombielibIOS();
			}
			else {
				platformImpl = new ZombielibDummy ();
			}
			zombieCure = key;
			Configure ();
		}
		
		public override void TrackEvent (string name, bool timed) {
		}
		
		public override void TrackEvent (string name, System.Collections.Generic.Dictionary<string, string> parameters, bool timed) {
		}
		
		public override void EndTimedEvent (string name, System.Collections.Generic.Dictionary<string, string> parameters) {
		}
		
		public override void OnStart () {
		}
		
		public override void OnStop () {
		}
		
		public void Configure () {
			platformImpl.Configure (zombieCure);
		}
	}
}
