/*
 * Keeps a label showing the static teeth balance: it shows the current value at start and updates
 * on each change notification.
 */
using UnityEngine;

public class TeethCounterLabelLoader : MonoBehaviour {
    public UILabel teethLabel;

	// Use this for initialization
	void Start () {
        StoreVirtualizer.Initialize();
        StoreVirtualizer.OnTeethBalanceChanged += onVirtualCurrencyChanged;
        teethLabel.text = StoreVirtualizer.getTeeth().ToString();
    }

    void onVirtualCurrencyChanged(int previus, int newValue)
    {
        teethLabel.text = newValue.ToString();
    }

    void OnDestroy()
    {
        // Removing the handler stops the static delegate from calling into this destroyed object.
        StoreVirtualizer.OnTeethBalanceChanged -= onVirtualCurrencyChanged;
    }
}
