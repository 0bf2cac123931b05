/*
 * Wraps a native ad plugin behind AdsInterface. The AdmobAds constructor picks an AdmobBase for
 * the running platform: Android through Java calls, iOS through functions linked into the player,
 * and a logging-only class elsewhere. It stores the unit ids and calls Configure, which attaches
 * an AdmobListener to the AdsManager object and passes the ids to the platform code. Interstitial
 * closes flow back through AdmobListener or the implementation into
 * AdsManager.HandleInterstitialClose.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace Zenbevan
{
    public class AdmobAds : AdsInterface
    {
        /// <summary>
        /// Chosen once in the constructor and never replaced.
        /// </summary>
        AdmobBase platformImpl;
        string interstitialUnitId = string.Empty;
        string bannerUnitId = string.Empty;

        public AdmobAds(string bannerId, string interstitialId)
        {

            // Application.platform is read here, and the Android and iOS classes check it again
            // before each native call.
            if(Application.platform == RuntimePlatform.Android)
                platformImpl = new AdmobAndroid(this);
            else if(Application.platform == RuntimePlatform.IPhonePlayer)
                platformImpl = new AdmobIOS(this);
            else
                platformImpl = new AdmobDummy(this);


            // The ids must be stored before Configure, since it hands them to the platform code.
            bannerUnitId = bannerId;
            interstitialUnitId = interstitialId;

            Configure();
        }

		public override void ShowBanner (AdsManager.HorizontalAnchor ha, AdsManager.VerticalAnchor va)
		{
            platformImpl.ShowBanner(ha, va);
		}


        public override void HideBanner ()
		{
            platformImpl.HideBanner();
		}

        public override void PreloadInterstitial()
        {
            platformImpl.PreloadInterstitial();
        }

        public override void ShowInterstitial ()
		{
            platformImpl.ShowInterstitial();
		}

        public override void ShowVideo()
        {
            platformImpl.ShowVideo();
        }

        /// <summary>
        /// Called from AdmobListener when an interstitial has loaded; it takes no action.
        /// </summary>
        public void OnInterstitialIsLoaded()
        {
        }

        /// <summary>
        /// Routes a closed interstitial to AdsManager so its OnInterstitialClosed subscribers run.
        /// </summary>
        public void OnInterstitialIsClosed()
        {
            AdsManager.Instance.HandleInterstitialClose();
        }

        void Configure()
        {
            // Reading AdsManager.Instance finds or creates the manager object. Impl is assigned
            // only when the listener is added here, so a listener already on that object keeps
            // whatever Impl it had.
            AdmobListener listener = AdsManager.Instance.gameObject.GetComponent<AdmobListener>();
            if(listener == null)
            {
                listener = AdsManager.Instance.gameObject.AddComponent<AdmobListener>();
                listener.Impl = this;
            }

            platformImpl.Configure(bannerUnitId, interstitialUnitId);
        }

        /// <summary>
        /// Passing the current interstitial id just preloads. A different id replaces the stored
        /// one and reruns Configure, which reconfigures the platform code with it instead of
        /// preloading.
        /// </summary>
        public void PreloadInterstitial(string adsID)
        {
            if (adsID == interstitialUnitId)
                PreloadInterstitial();
            else
            {
                interstitialUnitId = adsID;
                Configure();
            }
        }
	}

    /// <summary>
    /// Common shape of the per-platform implementations. mParent lets them report closes back to
    /// the owning AdmobAds.
    /// </summary>
    abstract class AdmobBase
    {
        protected AdmobAds mParent;

        public abstract void Configure(string bannerId, string interstitialId);
		public abstract void ShowBanner (AdsManager.HorizontalAnchor ha, AdsManager.VerticalAnchor va);
        public abstract void HideBanner();
        public abstract void PreloadInterstitial();
        public abstract void ShowInterstitial();
        public abstract void ShowVideo();
    }


#region Dummy Implementation
    /// <summary>
    /// Logging-only implementation for platforms other than Android and iOS.
    /// </summary>
    class AdmobDummy : AdmobBase
    {
        public AdmobDummy(AdmobAds parent)
        {
            mParent = parent;
        }

        public override void Configure(string bannerId, string interstitialId)
        {
            Debug.Log("[AdmobBase] Configure: " + bannerId + " | " + interstitialId);
        }

		public override void ShowBanner (AdsManager.HorizontalAnchor ha, AdsManager.VerticalAnchor va)
		{
			Debug.Log ("[AdmobBase] ShowBanner: "+ha+"|"+va);
		}

        public override void HideBanner ()
		{
			Debug.Log ("[AdmobBase] HideBanner");
		}

        public override void PreloadInterstitial ()
		{
			Debug.Log ("[AdmobBase] PreloadInterstitial: ");
		}

        /// <summary>
        /// Reports the interstitial as closed at once, so code waiting on
        /// AdsManager.OnInterstitialClosed still proceeds.
        /// </summary>
        public override void ShowInterstitial ()
		{
			Debug.Log ("[AdmobBase] ShowInterstitial: ");
            mParent.OnInterstitialIsClosed();
		}

        public override void ShowVideo()
        {
			Debug.Log ("[AdmobBase] ShowVideo: ");
		}
    }
#endregion

#region Android Implementation
    /// <summary>
    /// Each call resolves the plugin's Java class, gets its shared object from the static
    /// GetInstance and invokes the method of the same name. The platform check keeps these Java
    /// calls off other platforms.
    /// </summary>
    class AdmobAndroid : AdmobBase
    {
        public AdmobAndroid(AdmobAds parent)
        {
            mParent = parent;
        }

        public override void Configure(string bannerId, string interstitialId)
        {
            if(Application.platform == RuntimePlatform.Android)
            {
                // Turns off JNI helper debug logging before the Java call.
                AndroidJNIHelper.debug = false;

                using(AndroidJavaClass jc = new AndroidJavaClass("com.belledor.zenbevan.UnityAdmob.AdmobImpl"))
                {
                    AndroidJavaObject activity = jc.CallStatic<AndroidJavaObject>("GetInstance");
                    activity.Call("Configure", bannerId, interstitialId); 
                }
            }
        }

        public override void ShowBanner (AdsManager.HorizontalAnchor ha, AdsManager.VerticalAnchor va)
        {
            if(Application.platform == RuntimePlatform.Android)
            {
                AndroidJNIHelper.debug = false;

                using(AndroidJavaClass jc = new AndroidJavaClass("com.belledor.zenbevan.UnityAdmob.AdmobImpl"))
                {
                    AndroidJavaObject activity = jc.CallStatic<AndroidJavaObject>("GetInstance");
                    // Only the vertical anchor is passed to Java; ha is not sent.
                    activity.Call("ShowBanner", (int)va); 
                }
            }
            else
            {
                Debug.LogWarning("Admob plugin only works in mobile, not in editor");
            }
        }

        public override void HideBanner ()
        {
            if(Application.platform == RuntimePlatform.Android)
            {
                AndroidJNIHelper.debug = false;
                
                using(AndroidJavaClass jc = new AndroidJavaClass("com.belledor.zenbevan.UnityAdmob.AdmobImpl"))
                {
                    AndroidJavaObject activity = jc.CallStatic<AndroidJavaObject>("GetInstance");
                    activity.Call("HideBanner"); 
                }
            }
            else
            {
                Debug.LogWarning("Admob plugin only works in mobile, not in editor");
            }
        }

        public override void PreloadInterstitial()
        {
            if(Application.platform == RuntimePlatform.Android)
            {
                AndroidJNIHelper.debug = false;
                
                using(AndroidJavaClass jc = new AndroidJavaClass("com.belledor.zenbevan.UnityAdmob.AdmobImpl"))
                {
                    AndroidJavaObject activity = jc.CallStatic<AndroidJavaObject>("GetInstance");
                    activity.Call("PreloadInterstitial"); 
                }
            }
            else
            {
                Debug.LogWarning("Admob plugin only works in mobile, not in editor");
            }
        }

        public override void ShowInterstitial ()
        {
            if(Application.platform == RuntimePlatform.Android)
            {
                AndroidJNIHelper.debug = false;
                
                using(AndroidJavaClass jc = new AndroidJavaClass("com.belledor.zenbevan.UnityAdmob.AdmobImpl"))
                {
                    AndroidJavaObject activity = jc.CallStatic<AndroidJavaObject>("GetInstance");
                    activity.Call("ShowInterstitial"); 
                }
            }
            else
            {
                // Off Android no ad is shown, so the close is reported immediately and AdsManager
                // listeners still run.
                mParent.OnInterstitialIsClosed();
                Debug.LogWarning("Admob plugin only works in mobile, not in editor");
            }
        }

        /// <summary>
        /// Video is not forwarded to Java here; nothing happens.
        /// </summary>
        public override void ShowVideo()
        {
        }
    }
#endregion

#region IOS Implementation
	/// <summary>
	/// Calls native functions linked into the iOS player. Each call is guarded by a platform check
	/// so it runs only on an iPhone player.
	/// </summary>
	class AdmobIOS : AdmobBase
	{
		/// <summary>
		/// __Internal makes the runtime resolve these functions from the player binary itself
		/// rather than from a separate library.
		/// </summary>
		[DllImport("__Internal")]
		private static extern void _ConfigureAdmob(string bannerId, string interstitialId);

		[DllImport("__Internal")]
		private static extern void _ShowBanner(int hpos, int vpos);

		[DllImport("__Internal")]
		private static extern void _HideBanner();

		[DllImport("__Internal")]
		private static extern void _PreloadInterstitial();

		[DllImport("__Internal")]
		private static extern void _ShowInterstitial();

        [DllImport("__Internal")]
        private static extern void _ShowVideo();

		public AdmobIOS(AdmobAds parent)
		{
			mParent = parent;
		}

		public override void Configure (string bannerId, string interstitialId)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				_ConfigureAdmob(bannerId, interstitialId);
			}
		}

		public override void ShowBanner (AdsManager.HorizontalAnchor ha, AdsManager.VerticalAnchor va)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				// Both anchors pass as their enum ordinals; for example, Right and Bottom become 2
				// and 1.
				_ShowBanner((int)ha, (int)va);
			}
		}

		public override void HideBanner ()
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				_HideBanner();
			}
		}

		public override void PreloadInterstitial ()
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				_PreloadInterstitial();
			}
		}

		public override void ShowInterstitial ()
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				_ShowInterstitial();
			}
		}

        public override void ShowVideo()
        {
            if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                _ShowVideo();
            }
        }
	}
#endregion
}
