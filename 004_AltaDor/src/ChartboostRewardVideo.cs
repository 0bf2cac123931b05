/*
 * Asks Chartboost to cache a rewarded video at the default location on start, and shows the video
 * UI only if one is already available. When the SDK reports that a rewarded video was displayed,
 * the handler adds rewardTeethAmount to the BISON_DOLAR balance and hides the UI. The handler is
 * attached in Start and detached in OnDestroy.
 */
using UnityEngine;
using Soomla.Store;

public class ChartboostRewardVideo : MonoBehaviour
{
	public GameObject videoInterface;
	public int rewardTeethAmount;
	public UILabel teethCounter;

	void Start ()
	{
		ChartboostSDK.Chartboost.cacheRewardedVideo (ChartboostSDK.CBLocation.Default);

		if (ChartboostSDK.Chartboost.hasRewardedVideo (ChartboostSDK.CBLocation.Default)) {
			videoInterface.SetActive (true);
		} 

		ChartboostSDK.Chartboost.didDisplayRewardedVideo += onRewardedVideo;
	}

	public void ShowRewardedVideo ()
	{
		ChartboostSDK.Chartboost.showRewardedVideo (ChartboostSDK.CBLocation.Default);
	}


	void onRewardedVideo (ChartboostSDK.CBLocation location)
	{
		// The balance is read and written back with the reward added, and this happens when the
		// display event fires.
		VirtualCurrencyStorage.SetBalance(StoreAssets.BISON_DOLAR, (VirtualCurrencyStorage.GetBalance(StoreAssets.BISON_DOLAR) + rewardTeethAmount));

		videoInterface.SetActive(false);
	}

	void OnDestroy ()
	{
		// The event is static, so without removing the handler it would still be called after this
		// object is destroyed.
		ChartboostSDK.Chartboost.didDisplayRewardedVideo -= onRewardedVideo;
	}
}
