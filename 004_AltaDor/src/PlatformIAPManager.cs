/*
 * Wraps Unity IAP as a single shared instance: Initialize creates it, which registers the no_ads
 * product and starts UnityPurchasing with itself as listener. Unity then calls back OnInitialized,
 * storing the controller and marking it ready, or OnInitializeFailed. StartPurchase asks the
 * controller to buy a product, and the store's ProcessPurchase and OnPurchaseFailed callbacks pass
 * the product ID to the OnPurchaseCompleted and OnPurchaseFailed delegates.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class PlatformIAPManager : IStoreListener {
	
	public delegate void OnPurchaseFailedDelegate(string productID);
	public delegate void OnPurchaseCompletedDelegate(string productID);
	
	private static PlatformIAPManager mInstance = null;
	
	private bool mInitialized;
	
	private IStoreController controller;
	
	private IExtensionProvider extensions;
	
	public OnPurchaseFailedDelegate OnPurchaseFailed;
	
	public OnPurchaseCompletedDelegate OnPurchaseCompleted;
	
	public PlatformIAPManager ()
	{
		// Any construction after the first stops here, so that object registers no products and
		// stays uninitialized.
		if (mInstance != null) {
			return;
		}
		
		
		var builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance());
		
		builder.AddProduct("no_ads", ProductType.NonConsumable, new IDs{
			{ "no_adds_iap", GooglePlay.Name }
		});
		
		Log.Debug ("Initializating Unity IAP");
		UnityPurchasing.Initialize (this, builder);
		
		mInstance = this;
	}
	
	#region IStoreListener implementation

	void IStoreListener.OnInitializeFailed (InitializationFailureReason error)
	{
		mInitialized = false;
		Log.Debug ("Purchase initialization failed: " + error.ToString ());
	}

	PurchaseProcessingResult IStoreListener.ProcessPurchase (PurchaseEventArgs e)
	{
		if (OnPurchaseCompleted != null) {
			OnPurchaseCompleted (e.purchasedProduct.definition.id);
		}

		// Returning Complete tells Unity IAP the purchase needs no further processing.
		return PurchaseProcessingResult.Complete;
	}

	void IStoreListener.OnPurchaseFailed (Product i, PurchaseFailureReason p)
	{
		Log.Debug ("Purchase initialization failed: " + p.ToString ());
		if (OnPurchaseFailed != null) {
			OnPurchaseFailed (i.definition.id);
		}
	}

	void IStoreListener.OnInitialized (IStoreController controller, IExtensionProvider extensions)
	{
		this.controller = controller;
		this.extensions = extensions;
		Log.Debug ("Unity IAP Initialization complete");
		mInitialized = true;
	}

	#endregion

	public bool Initialized {
		get { return mInitialized; }
		set { mInitialized = value; }
	}

	public static PlatformIAPManager Instance {
		get {
			return mInstance;
		}
	}

	public static void Initialize ()
	{
		if (mInstance == null) {
			mInstance = new PlatformIAPManager ();
		}
	}
	
	public void StartPurchase (string productID)
	{

		// Before OnInitialized runs the controller is null, so a request then is reported as
		// failed instead.
		if (!Initialized) {
			if (OnPurchaseFailed != null) {
				OnPurchaseFailed (productID);
			}
			return;
		}

		controller.InitiatePurchase (controller.products.WithID (productID));
	}

}
