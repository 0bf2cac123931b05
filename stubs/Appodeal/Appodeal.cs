// Stand-in for the Appodeal SDK's Unity API (AppodealAds.Unity.Api/Common/Android); the ad network is not
// available here. No ad is ever loaded: isLoaded is false, show returns false, and no listener is called.
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface IAppodealAdsClient
    {
    }

    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded();
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClosed();
        void onInterstitialClicked();
    }

    public interface ISkippableVideoAdListener
    {
        void onSkippableVideoLoaded();
        void onSkippableVideoFailedToLoad();
        void onSkippableVideoShown();
        void onSkippableVideoFinished();
        void onSkippableVideoClosed();
    }
}

namespace AppodealAds.Unity.Android
{
    public class AndroidAppodealClient : IAppodealAdsClient
    {
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;

        public static void initialize(string appKey, int adTypes)
        {
        }

        public static void setAutoCache(int adTypes, bool autoCache)
        {
        }

        public static void cache(int adTypes)
        {
        }

        public static bool isLoaded(int adTypes)
        {
            return false;
        }

        public static bool show(int adTypes)
        {
            return false;
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
        }
    }
}
