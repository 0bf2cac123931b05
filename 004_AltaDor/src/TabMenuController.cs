/*
 * Switches between the real-money and virtual-money store panels, tinting the unselected tab and
 * recording the active panel.
 */
using UnityEngine;

public class TabMenuController : MonoBehaviour {
    public UISprite RealMoneyTab;
    public UISprite VirtualMoneyTab;
    public GameObject RealMoneyPanel;
    public GameObject VirtualMoneyPanel;
    public Color UnselectedTabTint;
    /// <summary>
    /// Holds the active panel, not its tab sprite.
    /// </summary>
    public GameObject CurrentMoneyTab { get; set; }

    // Use this for initialization
    void Start () {
	SwitchToRealMoney();
	}

    /// <summary>
    /// Hides both panels but leaves the tab tints and CurrentMoneyTab unchanged.
    /// </summary>
    public void DeactivateAll()
    {
        VirtualMoneyPanel.SetActive(false);
        RealMoneyPanel.SetActive(false);
    }

    public void SwitchToRealMoney()
    {
        VirtualMoneyTab.color = UnselectedTabTint;
        RealMoneyTab.color = Color.white;
        VirtualMoneyPanel.SetActive(false);
        RealMoneyPanel.SetActive(true);

        CurrentMoneyTab = RealMoneyPanel;
    }

    public void SwitchToVirtualMoney()
    {
        VirtualMoneyTab.color = Color.white;
        RealMoneyTab.color = UnselectedTabTint;

        RealMoneyPanel.SetActive(false);
        VirtualMoneyPanel.SetActive(true);

        CurrentMoneyTab = VirtualMoneyPanel;
    }

}
