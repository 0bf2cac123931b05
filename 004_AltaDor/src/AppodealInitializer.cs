/*
 * Starts the ad SDK when the component starts: it initializes with an app key, turns on automatic
 * caching and then requests a cache, passing the same value 1 to each call.
 */
using AppodealAds.Unity.Api;
using UnityEngine;

public class AppodealInitializer : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	    string appKey = "YOUR_APPODEAL_APP_KEY";
        Appodeal.initialize(appKey, 1);
        Appodeal.setAutoCache(1, true);
        Appodeal.cache(1);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
