/*
 * Shared constants and mutable static flags for version checks, the store page and debug logging.
 */
using UnityEngine;

public class GameConstants 
{
	public const string VERSION_CHECK_URL = "http://updates.example/proyectos/rf/version.txt";
	public const string CURRENT_STORE_URL = "https://play.google.com/store/apps/details?id=com.example.rf";
    public const string ONLINE_VERSION_CHECK_URL = "http://updates.example/proyectos/rf/online.txt";
	public const string FLURRY_ANDROID_KEY = "YOUR_FLURRY_ANDROID_KEY";
	public const int CURRENT_MAYOR_VERSION = 1;
    public const int CURRENT_MINOR_VERSION = 4;
    public const int CURRENT_BUILD_VERSION = 0;
    public const int CURRENT_ONLINE_VERSION = 4;

	/// <summary>
	/// These start at zero and keep that value until other code assigns them after a version check.
	/// </summary>
	public static int UpdatedMayorVersion = 0;
	public static int UpdatedMinorVersion = 0;
	public static int UpdatedBuildVersion = 0;
    public static int UpdatedOnlineVersion = 0;
	public static bool VersionChecked = false;
    public static bool OnlineVersionChecked = false;
	public static bool UpdateNeeded = false;

	/// <summary>
	/// Joins the three version constants with dots, giving 1.4.0 for the current values.
	/// </summary>
	public static string VERSION_STRING
	{
		get { return CURRENT_MAYOR_VERSION.ToString() + "." + CURRENT_MINOR_VERSION.ToString() + "." + CURRENT_BUILD_VERSION.ToString(); }
	}

	/// <summary>
	/// Gates every Log method; while this is true, Log messages reach the Unity console.
	/// </summary>
	public static bool ForceDebug = true;
}
