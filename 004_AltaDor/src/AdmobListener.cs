/*
 * Receives interstitial loaded and closed notifications as string-argument methods, logs each and
 * forwards it to the AdmobAds held in Impl, which must be set before a callback arrives.
 */
using UnityEngine;

public class AdmobListener : MonoBehaviour
{
    Zenbevan.AdmobAds mImpl;

    public void OnInterstitialLoaded(string message)
    {
        Debug.Log("Interstitial loaded (" + message + ")");
        mImpl.OnInterstitialIsLoaded();
    }

    public void OnInterstitialClosed(string message)
    {
        Debug.Log("Interstitial closed (" + message + ")");
        mImpl.OnInterstitialIsClosed();
    }

    public Zenbevan.AdmobAds Impl
    {
        get
        {
            return mImpl;
        }
        set
        {
            mImpl = value;
        }
    }
}
