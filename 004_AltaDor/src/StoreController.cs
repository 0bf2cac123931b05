using UnityEngine;

public class StoreController : MonoBehaviour {
    public TabMenuController tabMenuController;
    // Use this for initialization
    void Start () {
    StoreVirtualizer.Initialize();
    }

    private void Destroy()
    {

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
		try {
		}
		catch (System.Exception e) {
			Log.Error(e.Message);
		}
	}
}
