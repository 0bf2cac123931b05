/*
 * Unity asset holding a Steam app id and an achievement-reset flag.
 */
using UnityEngine;

public class SteamPlatformData : ScriptableObject
{
	public uint appId;
	public bool ResetAchievementsOnStart;
}
