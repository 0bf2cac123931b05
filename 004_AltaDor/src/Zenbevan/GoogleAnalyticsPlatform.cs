/*
 * These are the backends for GoogleAnalytics, which can only name an event and configure a key.
 * AnalyticsDummy logs warnings. AnalyticsAndroid calls TrackEvent or Configure on the Java
 * singleton returned by its analytics class's GetInstance. AnalyticsIOS calls native functions
 * linked into the iOS player.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace Zenbevan {
	abstract class AnalyticsBase {
		public abstract void TrackEvent (string key);
		public abstract void Configure (string key);
	}

	class AnalyticsDummy : AnalyticsBase {
		public override void TrackEvent (string name) {
			Debug.LogWarning ("[FlurryDummt] Track event: " + name);
		}

		public override void Configure (string key) {
			Debug.LogWarning ("[FlurryDummt] Configure: " + key);
		}
	}

	class AnalyticsAndroid : AnalyticsBase {
		public override void TrackEvent (string name) {
			if(Application.platform == RuntimePlatform.Android) {
				AndroidJNIHelper.debug = false;
				// The class and the instance are disposed after the one call. Off Android a
				// warning is logged instead.
				using(AndroidJavaClass jc = new AndroidJavaClass("com.belledor.zenbevan.UnityAnalytics.AnalyticsImpl"))
				using(AndroidJavaObject instance = jc.CallStatic<AndroidJavaObject>("GetInstance")) {
					instance.Call ("TrackEvent", name);
				}
			}
			else {
				Debug.LogWarning("Flurry plugin only works in mobile, not in editor");
			}
		}

		public override void Configure (string key) {
			// Off Android, Configure does nothing and logs nothing.
			if(Application.platform == RuntimePlatform.Android) {
				AndroidJNIHelper.debug = false;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.belledor.zenbevan.UnityAnalytics.AnalyticsImpl")) {
					AndroidJavaObject instance = jc.CallStatic<AndroidJavaObject>("GetInstance");
					instance.Call ("Configure", key);
				}
			}
		}
	}

	class AnalyticsIOS : AnalyticsBase {
		/// <summary>
		/// These are resolved from the player binary, so they can only be called in an iOS build;
		/// each method checks the platform first.
		/// </summary>
		[DllImport("__Internal")]
		static extern void _AnalyticsTrackEvent (string name);
		[DllImport("__Internal")]
		static extern void _ConfigureAnalytics (string key);

		public override void TrackEvent (string name) {
			if(Application.platform == RuntimePlatform.IPhonePlayer) {
				_AnalyticsTrackEvent (name);
			}
		}
		
		public override void Configure (string key) {
			if(Application.platform == RuntimePlatform.IPhonePlayer) {
				_ConfigureAnalytics (key);
			}
		}
	}
}
