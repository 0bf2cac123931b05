using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ANDROID CONVENIENCE REFACTOR
/// Current Android only issues
///	- No support for arrays. //FIXED
///		Fix: It is converted to a java HashMap (can also contain non-strings) (JAVACOMMON)
/// </summary>
public class AndroidHelper {
	public static AndroidJavaObject ConvertDictionaryToJava(Dictionary<string, string> data) {
		if (data != null) {
			AndroidJavaObject hashMapObject = new AndroidJavaObject("java.util.HashMap");
			System.IntPtr putMethod = AndroidJNIHelper.GetMethodID(hashMapObject.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
			object[] args = new object[2];
			foreach (var pair in data)
			{
				using (AndroidJavaObject k = new AndroidJavaObject("java.lang.String", pair.Key))
				{
					using (AndroidJavaObject v = new AndroidJavaObject("java.lang.String", pair.Value))
					{
						args[0] = k;
						args[1] = v;
						AndroidJNI.CallObjectMethod(hashMapObject.GetRawObject(), putMethod, AndroidJNIHelper.CreateJNIArgArray(args));
					}
				}
			}
			return hashMapObject;
		} else {
			return null;
		}
	}
}
