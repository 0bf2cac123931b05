/*
 * Levelled logging that sends each message either to OnScreenLog as colour-tagged rich text or to
 * Unity's logger, depending on LogTarget. A message is emitted only when DebugLevel compares at or
 * above its method's threshold: LogDebug, LogWarn or LogError.
 */
using UnityEngine;

namespace AltaDor
{
	public static class Log
	{
		public static LogLevel DebugLevel = LogLevel.LogDebug;
		/// <summary>
		/// Starts at the enum's zero value. A target matching neither GUI nor Log drops every
		/// message.
		/// </summary>
		public static LogTarget LogTarget;
		
		public static void Debug(string message)
		{
			// The single-argument overloads all log with an empty tag.
			Debug(string.Empty, message);
		}
		
		public static void Debug(string tag, string message)
		{
			if(DebugLevel >= LogLevel.LogDebug) {
				switch (LogTarget) {
					case LogTarget.GUI:
						// The tag is shown bold in light grey. The message colour marks the level:
						// white for debug, orange for warnings and red for errors.
						OnScreenLog.Add("<color=lightgrey><b>" + tag + "</b></color> <color=white>" + message + "</color>");
						break;
					case LogTarget.Log:
						UnityEngine.Debug.logger.Log(tag, message);
						break;
				}
			}
		}
		
		public static void Warn(string message)
		{
			Warn(string.Empty, message);
		}
		
		public static void Warn(string tag, string message)
		{
			if(DebugLevel >= LogLevel.LogWarn) {
				switch (LogTarget) {
					case LogTarget.GUI:
						OnScreenLog.Add("<color=lightgrey><b>" + tag + "</b></color> <color=orange>" + message + "</color>");
						break;
					case LogTarget.Log:
						UnityEngine.Debug.logger.LogWarning(tag, message);
						break;
				}
			}
		}
		
		public static void Error(string message)
		{
			Error(string.Empty, message);
		}
		
		public static void Error(string tag, string message)
		{
			if(DebugLevel >= LogLevel.LogError) {
				switch (LogTarget) {
					case LogTarget.GUI:
						OnScreenLog.Add("<color=lightgrey><b>" + tag + "</b></color> <color=red>" + message + "</color>");
						break;
					case LogTarget.Log:
						UnityEngine.Debug.logger.LogError(tag, message);
						break;
				}
			} 
		}
	}
}
