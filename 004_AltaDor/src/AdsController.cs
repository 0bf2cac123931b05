/*
 * Wraps the Appodeal SDK so a caller can ask for an interstitial and later receive
 * OnInstertitialEnded. Start registers this component for interstitial callbacks and caches one
 * interstitial. ShowInterstitial marks a request as pending and then either shows a cached ad or
 * ends at once when ads are switched off in PlayerPrefs, disabled for the scene, the device is
 * offline, or nothing is cached. Each ending, whether from an SDK callback or one of those direct
 * fallbacks, goes through InterstitialEnded, which fires the event only while a request is pending
 * and then clears the flag.
 */
using System.Collections;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;

using NetworkReachability = UnityEngine.NetworkReachability;

public class AdsController : MonoBehaviour, IInterstitialAdListener, ISkippableVideoAdListener
{
	public delegate void OnInstertitialEndedEvent();
        
	public OnInstertitialEndedEvent OnInstertitialEnded;

	private const int MinInterstitialsToShowVideo = 2;

	/// <summary>
	/// Static, so the count is shared by every AdsController and survives scene loads; it rises by
	/// one for each interstitial shown.
	/// </summary>
	static private int instertitialShown = 0;

	private bool alreadyShown = false;

	private bool interstitialPending = false;

	public bool ShowAdsOnScene = true;

	#region VideoInterface

	void ISkippableVideoAdListener.onSkippableVideoLoaded ()
	{
		Log.Debug("video loaded");
	}

	/// <summary>
	/// A video that fails to load ends a pending request in the same way an interstitial failure
	/// does.
	/// </summary>
	void ISkippableVideoAdListener.onSkippableVideoFailedToLoad ()
	{
		Log.Debug ("video failed to load");

		InterstitialEnded ();
	}

	void ISkippableVideoAdListener.onSkippableVideoShown ()
	{
		Log.Debug("video shown");
	}

	void ISkippableVideoAdListener.onSkippableVideoFinished ()
	{
		Log.Debug ("video finished");
	}

	void ISkippableVideoAdListener.onSkippableVideoClosed ()
	{
		InterstitialEnded ();
	}

	#endregion

	void Start() 
	{
		Log.Debug ("Starting appodeal...");

		Appodeal.setInterstitialCallbacks(this);
		Appodeal.cache (Appodeal.INTERSTITIAL);
	}

	IEnumerator AdTimeout ()
	{
		yield return new WaitForSeconds (10f);

		Log.Debug ("Timeout passed, forcing interstitial end");

		InterstitialEnded ();
	}

    public void ShowInterstitial () 
	{
		Log.Debug("Show insterstitial called");

		// Set before any branch, so the InterstitialEnded calls below, which return early when
		// nothing is pending, still raise the event.
		interstitialPending = true;

		// Defaults to 1, so ads stay on unless a different value has been stored under "showAds".
		int showAds = PlayerPrefs.GetInt ("showAds", 1);

		if (showAds == 1 && ShowAdsOnScene && Application.internetReachability != NetworkReachability.NotReachable) 
		{
			Log.Debug ("Trying to show interstitial");

			if (Appodeal.isLoaded(Appodeal.INTERSTITIAL)) 
			{
				Log.Debug ("Interstitial is loaded, showing");

				Appodeal.show(Appodeal.INTERSTITIAL);
				instertitialShown++;
				alreadyShown = true;
				EventSystem.RegisterEvent("AdShown");
            } 
			else 
			{
				EventSystem.RegisterEvent("AdNotCached");

				InterstitialEnded ();
            }
        } 
		else 
		{
			Log.Debug ("Ads disabled, ending interstitial");

			InterstitialEnded ();
        }
    }

	private void InterstitialEnded()
	{
		if (!interstitialPending)
		{
			return;
		}

		interstitialPending = false;

		Log.Debug ("Interstitial Ended");

		if (OnInstertitialEnded != null)
		{
			OnInstertitialEnded ();
		}
	}

    public void onInterstitialLoaded() 
	{
		Log.Debug ("Interstitial loaded");
    }

    public void onInterstitialFailedToLoad()
	{
		Log.Debug ("Interstitial failed to load");

		InterstitialEnded ();
	}

    public void onInterstitialShown() 
	{
		Log.Debug ("Interstitial shown");

		// Re-arms the pending flag, so the later close or click callback still reaches
		// OnInstertitialEnded.
		interstitialPending = true;
    }

    public void onInterstitialClosed() 
	{
		InterstitialEnded ();
	}

    public void onInterstitialClicked() 
	{
		Log.Debug ("Interstitial clicked");

		// A click ends the request, so a close that follows finds nothing pending and does
		// nothing.
		InterstitialEnded ();
	}
}
