/*
 * Sits on a character prefab and dresses it in one of its skins, each a tint of its sprite. Start
 * reads the skins the player owns from the "<Character>Skins" player pref (comma-separated skin
 * numbers, which the save game carries; skin 0 is always owned) and then calls OnSkinInfoLoaded.
 * UpdateSkin(-1) uses the Character component's SelectedSkin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkinManager : MonoBehaviour
{
    public delegate void SkinInfoLoadedEvent();

    public SkinInfoLoadedEvent OnSkinInfoLoaded;

    public Color[] skins = { Color.white };

    public List<int> unlockedSkins;

    void Start()
    {
        unlockedSkins = new List<int> { 0 };
        string saved = PlayerPrefs.GetString(GetComponent<Character>().Type + "Skins", string.Empty);
        foreach (string skin in saved.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int number;
            if (int.TryParse(skin, out number) && number > 0 && number < skins.Length && !unlockedSkins.Contains(number))
            {
                unlockedSkins.Add(number);
            }
        }
        if (OnSkinInfoLoaded != null)
        {
            OnSkinInfoLoaded();
        }
    }

    public void UpdateSkin(int skin)
    {
        if (skin < 0)
        {
            skin = GetComponent<Character>().SelectedSkin;
        }
        if (skin < skins.Length)
        {
            GetComponent<SpriteRenderer>().color = skins[skin];
        }
    }
}
