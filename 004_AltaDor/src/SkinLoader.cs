/*
 * Fills the character selector's skin grid with one button per skin the player owns for the shown
 * character (tinted like the skin), once the character is unlocked and its SkinManager has read
 * its skins. Pressing a button dresses the character in that skin and stores it as the character's
 * SelectedSkin.
 */
using UnityEngine;

public class SkinLoader : MonoBehaviour
{
    public SelectCharacterAbstract characterController;
    public UIGrid skinGrid;
    public GameObject skinButtonPrefab;

    public void LoadCharacterSkins()
    {
        ResetSkinGrid();
        SkinManager skinManager = characterController.characterShown.GetComponent<SkinManager>();
        if (!characterController.character.unlocked || skinManager.unlockedSkins == null)
        {
            return;
        }
        foreach (int skin in skinManager.unlockedSkins)
        {
            int selected = skin;
            GameObject button = (GameObject)Instantiate(skinButtonPrefab);
            button.name = "Skin" + skin;
            button.transform.SetParent(skinGrid.transform);
            button.transform.localScale = Vector3.one;
            button.GetComponent<UISprite>().color = skinManager.skins[skin];
            EventDelegate.Add(button.GetComponent<UIButton>().onClick, () => SelectSkin(selected));
        }
        skinGrid.Reposition();
    }

    public void ResetSkinGrid()
    {
        for (int i = skinGrid.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(skinGrid.transform.GetChild(i).gameObject);
        }
    }

    private void SelectSkin(int skin)
    {
        characterController.character.SelectedSkin = skin;
        characterController.characterLoader.SaveCharacterToPlayerPrefs(characterController.characterSelected.type, characterController.character);
        characterController.characterShown.GetComponent<SkinManager>().UpdateSkin(skin);
    }
}
