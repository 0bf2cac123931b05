/*
 * Starts the Soomla store with this game's assets, switches the tab menu to real money once the
 * store reports it is ready, and buys items by id.
 */
using UnityEngine;
using Soomla.Store;

public class StoreController : MonoBehaviour {
    public TabMenuController tabMenuController;
    // Use this for initialization
    void Start () {
    StoreVirtualizer.Initialize();
    // Handlers are attached before SoomlaStore.Initialize, so events raised during it reach them;
    // OnDestroy detaches them.
    StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
    StoreEvents.OnUnexpectedErrorInStore += onUnexpectedErrorsInStore;
    SoomlaStore.Initialize(new StoreAssets());
    }

    private void OnDestroy()
    {
        StoreEvents.OnSoomlaStoreInitialized -= onSoomlaStoreInitialized;
        StoreEvents.OnUnexpectedErrorInStore -= onUnexpectedErrorsInStore;
    }

    private void onSoomlaStoreInitialized()
    {
        //You can start using the Store now.
        tabMenuController.SwitchToRealMoney();
    }

    private void onUnexpectedErrorsInStore(string error)
    {
        Log.Error("SOOMLA Store error " + error);
    }
	    
	public void BuyBisonDollar(string itemId) {
		// Purchase failures are logged and not rethrown.
		try {
			StoreInventory.BuyItem(itemId);
		}
		catch (System.Exception e) {
			Log.Error(e.Message);
		}
	}
}
