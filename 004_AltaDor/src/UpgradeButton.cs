/*
 * Tags an upgrade button with the stat it raises, which
 * CharacterLevelUpgrader.OnUpgradeButtonClick uses to pick Attack, Defense or Life.
 */
using UnityEngine;

public class UpgradeButton : MonoBehaviour
{
    public ButtonTypeEnum ButtonType;

    public enum ButtonTypeEnum
    {
        Attack,
        Defense,
        Life
    }

}
