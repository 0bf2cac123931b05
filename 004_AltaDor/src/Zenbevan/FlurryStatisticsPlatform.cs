/*
 * Holds the three Flurry backends behind FlurryBase. FlurryDummy writes each call to the Unity log
 * as a warning. FlurryAndroid fetches a Java singleton through JNI and calls the method of the
 * same name on it. FlurryIOS calls native functions linked into the iOS player. Each Android and
 * iOS method checks the platform again, so a mismatched backend only logs or does nothing.
 * Parameters travel as a Java HashMap on Android and as one key=value;key=value string on iOS.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Runtime.InteropServices;

namespace Zenbevan {
	/// <summary>
	/// FlurryStatistics forwards to this contract; one subclass is chosen for each platform.
	/// </summary>
	abstract class FlurryBase {
		public abstract void TrackEvent (string name, bool timed);
		public abstract void TrackEvent (string name, Dictionary<string, string> parameters, bool timed);
		public abstract void EndTimedEvent (string name, Dictionary<string, string> parameters);
		public abstract void Configure (string key);
		public abstract void OnStart ();
		public abstract void OnStop ();
	}

	class FlurryDummy : FlurryBase {
		public override void TrackEvent (string name, bool timed) {
			Debug.LogWarning ("[FlurryDummt] Track event: " + name + " timed: " + timed);
		}

		public override void TrackEvent (string name, Dictionary<string, string> parameters, bool timed) {
			// Entries are joined as key=value with ';' between them, so {a:1, b:2} logs a=1;b=2. A
			// null dictionary makes Select throw.
			string paramsStringed = string.Join (";", parameters.Select(x => x.Key + "=" + x.Value).ToArray());
			Debug.LogWarning ("[FlurryDummt] Track event: " + name + " with params: " + paramsStringed + " timed: " + timed);
		}

		public override void EndTimedEvent (string name, Dictionary<string, string> parameters) {
			string paramsStringed = string.Join (";", parameters.Select(x => x.Key + "=" + x.Value).ToArray());
			Debug.LogWarning ("[FlurryDummt] End timed event: " + name + " with params: " + paramsStringed);
		}

		public override void Configure (string key) {
			Debug.LogWarning ("[FlurryDummt] Configure: " + key);
		}

		public override void OnStart () {
			Debug.LogWarning("[FlurryDummy] OnStart");
		}

		public override void OnStop () {
			Debug.LogWarning("[FlurryDummy] OnStop");
		}
	}

	class FlurryAndroid : FlurryBase {
		public override void TrackEvent (string name, bool timed) {
			if(Application.platform == RuntimePlatform.Android) {
				// Turns off JNI debug output before each call.
				AndroidJNIHelper.debug = false;
				// The using blocks dispose both the Java class and the instance returned by its
				// static GetInstance once the single call ends, which releases their JNI
				// references.
				using(AndroidJavaClass jc = new AndroidJavaClass("com.belledor.zenbevan.UnityFlurry.FlurryImpl"))
				using(AndroidJavaObject instance = jc.CallStatic<AndroidJavaObject>("GetInstance")) {
					// The Java method is matched from the argument types, here a String and a
					// boolean.
					instance.Call ("TrackEvent", name, timed);
				}
			}
			else {
				Debug.LogWarning("Flurry plugin only works in mobile, not in editor");
			}
		}

		public override void TrackEvent (string name, Dictionary<string, string> parameters, bool timed) {
			if(Application.platform == RuntimePlatform.Android) {
				AndroidJNIHelper.debug = false;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.belledor.zenbevan.UnityFlurry.FlurryImpl"))
				using(AndroidJavaObject instance = jc.CallStatic<AndroidJavaObject>("GetInstance")) {
					// AndroidHelper turns the dictionary into a java.util.HashMap of Strings; a
					// null dictionary is passed as a null argument.
					instance.Call ("TrackEvent", name, AndroidHelper.ConvertDictionaryToJava(parameters), timed);
				}
			}
			else {
				Debug.LogWarning("Flurry plugin only works in mobile, not in editor");
			}
		}

		public override void EndTimedEvent (string name, Dictionary<string, string> parameters) {
			if(Application.platform == RuntimePlatform.Android) {
				AndroidJNIHelper.debug = false;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.belledor.zenbevan.UnityFlurry.FlurryImpl"))
				using(AndroidJavaObject instance = jc.CallStatic<AndroidJavaObject>("GetInstance")) {
					instance.Call ("EndTimedEvent", name, AndroidHelper.ConvertDictionaryToJava(parameters));
				}
			}
			else {
				Debug.LogWarning("Flurry plugin only works in mobile, not in editor");
			}
		}

		/// <summary>
		/// Off Android this does nothing and logs nothing, unlike the event methods.
		/// </summary>
		public override void Configure (string key) {
			if(Application.platform == RuntimePlatform.Android) {
				AndroidJNIHelper.debug = false;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.belledor.zenbevan.UnityFlurry.FlurryImpl")) {
					AndroidJavaObject instance = jc.CallStatic<AndroidJavaObject>("GetInstance");
					instance.Call ("Configure", key);
				}
			}
			// in editor should do nothing
		}

		/// <summary>
		/// OnStart and OnStop forward to the Java methods of the same names on the singleton.
		/// </summary>
		public override void OnStart () {
			if(Application.platform == RuntimePlatform.Android) {
				AndroidJNIHelper.debug = false;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.belledor.zenbevan.UnityFlurry.FlurryImpl")) {
					AndroidJavaObject instance = jc.CallStatic<AndroidJavaObject>("GetInstance");
					instance.Call ("OnStart");
				}
			}
		}

		public override void OnStop () {
			if(Application.platform == RuntimePlatform.Android) {
				AndroidJNIHelper.debug = false;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.belledor.zenbevan.UnityFlurry.FlurryImpl")) {
					AndroidJavaObject instance = jc.CallStatic<AndroidJavaObject>("GetInstance");
					instance.Call ("OnStop");
				}
			}
		}
	}

	class FlurryIOS : FlurryBase {
		/// <summary>
		/// These functions are resolved from the player's own binary through __Internal, so they
		/// exist only in an iOS build. The platform checks below stop them being called elsewhere.
		/// </summary>
		[DllImport("__Internal")]
		static extern void _TrackEvent (string name, bool timed);
		[DllImport("__Internal")]
		static extern void _TrackEvent2 (string name, string parameters, bool timed);
		[DllImport("__Internal")]
		static extern void _EndTimedEvent (string name, string parameters);
		[DllImport("__Internal")]
		static extern void _ConfigureFlurry (string key);

		public override void TrackEvent (string name, bool timed) {
			if(Application.platform == RuntimePlatform.IPhonePlayer) {
				_TrackEvent (name, timed);
			}
		}

		public override void TrackEvent (string name, Dictionary<string, string> parameters, bool timed) {
			if(Application.platform == RuntimePlatform.IPhonePlayer) {
				// DictionaryToString flattens the parameters, so {level:3, mode:hard} becomes
				// level=3;mode=hard. Keys or values that contain '=' or ';' pass through
				// unchanged.
				_TrackEvent2 (name, DictionaryToString (parameters, "=", ";"), timed);
			}
		}

		public override void EndTimedEvent (string name, Dictionary<string, string> parameters) {
			if(Application.platform == RuntimePlatform.IPhonePlayer) {
				_EndTimedEvent (name, DictionaryToString (parameters, "=", ";"));
			}
		}

		public override void Configure (string key) {
			if(Application.platform == RuntimePlatform.IPhonePlayer) {
				_ConfigureFlurry (key);
			}
		}

		/// <summary>
		/// No native pause hooks are declared, so both methods are empty.
		/// </summary>
		public override void OnStart () {
		}

		public override void OnStop () {
		}

		/// <summary>
		/// Joins the items in the dictionary to a string using the provided separators.
		/// </summary>
		/// <returns>The dictionary to a string using the specified separators.</returns>
		/// <param name="src">Source dictionary.</param>
		/// <param name="keyValueSeparator">Separator that splits the key from the value.</param>
		/// <param name="entrySeparator">Separator used between dictionary entries.</param>
		private string DictionaryToString (Dictionary<string, string> src, string keyValueSeparator, string entrySeparator) {
			// Entries follow the dictionary's enumeration order. An empty dictionary gives an
			// empty string, and a null one throws.
			return string.Join (entrySeparator, src.Select(x => x.Key + keyValueSeparator + x.Value).ToArray());
		}
	}
}
