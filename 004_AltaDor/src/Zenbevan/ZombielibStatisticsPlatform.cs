using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Runtime.InteropServices;

namespace Zenbevan {
	abstract class ZombielibBase {
		public abstract void Configure (string key);
	}

	class ZombielibDummy : ZombielibBase {
		public override void Configure (string key) {
			Debug.LogWarning ("[ZombielibDummy] Configure: " + key);
		}
	}

	class ZombielibAndroid : ZombielibBase {
		public override void Configure (string key) {
			if(Application.platform == RuntimePlatform.Android) {
				AndroidJNIHelper.debug = false;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.belledor.zenbevan.UnityZombielib.ZombielibImpl")) {
					AndroidJavaObject instance = jc.CallStatic<AndroidJavaObject>("GetInstance");
					instance.Call ("Configure", key);
				}
			}
		}
	}

	class ZombielibIOS : ZombielibBase {
		[DllImport("__Internal")]
		static extern void _ConfigureZombielib (string key);

		public override void Configure (string key) {
			if(Application.platform == RuntimePlatform.IPhonePlayer) {
				_ConfigureZombielib (key);
			}
		}

		/// <summary>
		/// Joins the items in the dictionary to a string using the provided separators.
		/// </summary>
		/// <returns>The dictionary to a string using the specified separators.</returns>
		/// <param name="src">Source dictionary.</param>
		/// <param name="keyValueSeparator">Separator that splits the key from the value.</param>
		/// <param name="entrySeparator">Separator used between dictionary entries.</param>
		private string DictionaryToString (Dictionary<string, string> src, string keyValueSeparator, string entrySeparator) {
			return string.Join (entrySeparator, src.Select(x => x.Key + keyValueSeparator + x.Value).ToArray());
		}
	}
}
