/*
 * Supplies the ads client, and always builds the Android implementation whatever platform the game
 * runs on.
 */
using AppodealAds.Unity.Common;
using AppodealAds.Unity.Android;
using UnityEngine;

namespace AppodealAds.Unity
{
	internal class AppodealAdsClientFactory
	{
		internal static IAppodealAdsClient GetAppodealAdsClient()
		{
			return new AndroidAppodealClient();
		}
	}
}
