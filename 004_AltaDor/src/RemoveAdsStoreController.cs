/*
 * Runs the remove-ads button. buy shows a loading panel and starts the no_ads purchase, and both
 * purchase callbacks hide the panel again. A successful purchase also stores showAds as 0 and
 * hides the button. The button moves by a TweenPosition on this object, whose from position is the
 * hidden spot. showAds counts as 1 when it has never been set.
 */
using UnityEngine;
using System.Collections;

public class RemoveAdsStoreController : MonoBehaviour {

	public GameObject LoadingPanel;
	public float delay;

	// Use this for initialization
	void Start () {
		PlatformIAPManager.Initialize();
		
		PlatformIAPManager.Instance.OnPurchaseCompleted += OnPurchaseCompleted;
		PlatformIAPManager.Instance.OnPurchaseFailed += OnPurchaseFailed;
	}

	void OnDestroy () {
		PlatformIAPManager.Instance.OnPurchaseCompleted -= OnPurchaseCompleted;
		PlatformIAPManager.Instance.OnPurchaseFailed -= OnPurchaseFailed;
	}
	
	public void buy(){
		LoadingPanel.SetActive (true);
		PlatformIAPManager.Instance.StartPurchase("no_ads");
	}
	
	private void OnPurchaseCompleted(string productID){
		LoadingPanel.SetActive (false);
		Log.Debug("No Ads Bought");
		// HideNoAds runs after this write, so it takes the ads-disabled branch and plays the hide
		// tween only if the button has moved away from its start position.
		PlayerPrefs.SetInt("showAds", 0);
		HideNoAds();
	}
	
	private void OnPurchaseFailed(string productID){
		Log.Debug("Purchase canceled or failed");
		LoadingPanel.SetActive (false);
	}
	
	public void ShowAdsWithDelay(){
		StartCoroutine (ShowAdsWithDelayCoroutine (delay));
	}
	
	IEnumerator ShowAdsWithDelayCoroutine(float delay){
		Log.Debug ("Waiting " + delay + " seconds");
		yield return new WaitForSeconds (delay);
		ShowNoAds ();
	}
	
	public void ShowNoAds(){
		Log.Debug ("Showing no ads button");
		if (PlayerPrefs.GetInt ("showAds", 1) == 1) {
			Log.Debug ("Ads enabled, showing buy button");
			gameObject.GetComponent<TweenPosition> ().PlayForward ();
		}else{
			Log.Debug ("Ads disabled, reseting buy button to start position");
			// With ads removed, the button snaps to the tween's start position instead of
			// animating in.
			gameObject.transform.localPosition = gameObject.GetComponent<TweenPosition> ().from;
		}
	}
	
	public void HideNoAds(){
		Log.Debug ("Hiding no ads button");
		if (PlayerPrefs.GetInt ("showAds", 1) == 1) {
			Log.Debug ("Ads enabled, playing hide animation");
			gameObject.GetComponent<TweenPosition> ().PlayReverse ();
		}else{
			Log.Debug ("Ads disabled, resetting buy button to start position");
			// A button still shown from before the purchase animates out; otherwise it is simply
			// placed at the start position.
			if(gameObject.transform.localPosition != gameObject.GetComponent<TweenPosition> ().from) {
				Log.Debug ("Button was showing, playing hide animation");
				gameObject.GetComponent<TweenPosition> ().PlayReverse ();
			}else{
				gameObject.transform.localPosition = gameObject.GetComponent<TweenPosition> ().from;
			}
		}
	}
}
