using UnityEngine;

public class BonusModeManager : GameModeManager {

    public GameObject BonusController;

    protected override void InitializeMatchController(bool mode)
    {
        BonusController.SetActive(true);
    }

    // Update is called once per frame
    void Update () {

    }
}
