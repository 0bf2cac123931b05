/*
 * Contract an ad backend implements so AdsManager can drive banners, interstitials and videos
 * without knowing the platform.
 */
using UnityEngine;

namespace Zenbevan
{
    public abstract class AdsInterface
    {
		public abstract void ShowBanner (AdsManager.HorizontalAnchor ha, AdsManager.VerticalAnchor va);
		public abstract void HideBanner ();
		public abstract void PreloadInterstitial ();
        public abstract void ShowInterstitial ();
        public abstract void ShowVideo ();
    }
}
