/*
 * Scene-persistent hub for ads. Instance finds or creates the single AdsManager, Awake destroys
 * later duplicates, and SetAds installs the backend. The Show, Hide and Preload calls forward to
 * that backend while AdsEnabled is true. When ads are disabled, ShowInterstitial and ShowVideo
 * raise their closed events right away, so callers waiting on them still continue.
 */
using UnityEngine;

namespace Zenbevan
{
    public class AdsManager : MonoBehaviour
    {
        public delegate void OnAdClosed();

        public event OnAdClosed OnInterstitialClosed;
        public event OnAdClosed OnVideoClosed;

		public enum HorizontalAnchor {Left, Middle, Right};
		public enum VerticalAnchor {Top, Bottom};

		/// <summary>
		/// Defaults to false, so nothing is forwarded until it is set. Install a backend with
		/// SetAds before setting it true, since the calls use mInstance directly.
		/// </summary>
		public bool AdsEnabled{get; set;}

        protected AdsInterface mInstance;
        protected static AdsManager instance;

        public static AdsManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<AdsManager>();
                    if (instance == null)
                    {
                        GameObject go = new GameObject("AdsManager");
                        instance = go.AddComponent<AdsManager>();
                    }
                }
        
                return instance;
            }
        }

        //Awake
        
        public void Awake()
        {
            // A second AdsManager, such as one in a newly loaded scene, removes its whole
            // GameObject and leaves the cached instance in place.
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
            OnAwake();
        }

        public virtual void OnAwake()
        {
            // Renames the object so lookups by the name AdsManager, as in Interstitial, find it.
            this.name = "AdsManager";
        }

        public virtual void SetAds(AdsInterface ads)
        {
            mInstance = ads;
        }

		public virtual void ShowBanner(HorizontalAnchor ha, VerticalAnchor va)
		{
			if(AdsEnabled)
				mInstance.ShowBanner(ha, va);
		}

        public virtual void HideBanner()
        {
			if(AdsEnabled)
            	mInstance.HideBanner();
        }

		public virtual void PreloadInterstitial()
		{
			if(AdsEnabled)
				mInstance.PreloadInterstitial();
		}

        public virtual void ShowInterstitial()
        {
			if(AdsEnabled)
                mInstance.ShowInterstitial();
            else
                HandleInterstitialClose();
        }

        public virtual void ShowVideo()
        {
			if(AdsEnabled)
            	mInstance.ShowVideo();
            else
                HandleVideoClose();
        }

        public void HandleInterstitialClose()
        {
            if (OnInterstitialClosed != null)
                OnInterstitialClosed();
        }

        public void HandleVideoClose()
        {
            if (OnVideoClosed != null)
                OnVideoClosed();
        }

    }
}
