/*
 * Keeps the store tab menu on the real-money tab at start and when returning from the gems view.
 */
using UnityEngine;

public class StoreInventoryController : MonoBehaviour {

    public UILabel BisonDollars;
    public TabMenuController tabController;
    public GameObject GemsGameObject;
    
    // Use this for initialization
	void Start () {
        tabController.SwitchToRealMoney();
    }

    public void ReturnToStore()
    {
        GemsGameObject.gameObject.SetActive(false);
        tabController.SwitchToRealMoney();
    }

    /// <summary>
    /// Only logs; it gives the protector collider a click target that does nothing else.
    /// </summary>
    public void ReturnToStoreColliderProtection()
    {
        Log.Debug("Clicked on the protector collider");
    }

    
    
}
