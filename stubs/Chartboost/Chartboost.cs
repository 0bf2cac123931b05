// Stand-in for the Chartboost SDK's Chartboost and CBLocation (the ad network is not available here).
// No rewarded video is ever loaded, so none is shown and didDisplayRewardedVideo never fires.
using System;

namespace ChartboostSDK
{
    /// <summary>A named place in the game where an ad may be shown.</summary>
    public sealed class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        readonly string name;

        CBLocation(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public static class Chartboost
    {
        public static event Action<CBLocation> didDisplayRewardedVideo;

        public static void cacheRewardedVideo(CBLocation location)
        {
        }

        public static bool hasRewardedVideo(CBLocation location)
        {
            return false;
        }

        public static void showRewardedVideo(CBLocation location)
        {
            UnityEngine.Debug.Log("Chartboost stand-in: no rewarded video at " + location);
        }
    }
}
