/*
 * Stores a character's changeable stats in PlayerPrefs as one comma-separated string. It rebuilds
 * a Character by cloning the prefab's component and overwriting those fields. Player characters
 * are keyed by the enum name of their type, and the next enemy is kept under the single key
 * "nextEnemyStats". The field order is fixed by CharacterProperty and must match the order the
 * save methods write.
 */
using System;
using UnityEngine;

/// <summary>
/// CharacterLoader.cs: attribute to manage player character loads, 
/// will load from Playerpref or prefabs
/// </summary>
public class CharacterLoader : MonoBehaviour
{
    public CharacterTypeToPrefab characterTypeToPrefab;

    /// <summary>
    /// Each member's ordinal is its position in the saved string, so reordering members breaks
    /// reading strings already saved.
    /// </summary>
    private enum CharacterProperty
    {
        Attack,
        Defense,
        Life,
        RealLevel,
        UpgradedLevel,
        Experience,
        unlocked,
        SelectedSkin,
    }

    void Start()
    {
        if (characterTypeToPrefab == null)
        {
            characterTypeToPrefab = FindObjectOfType<CharacterTypeToPrefab>();
            Log.Warn("Reference of characterTypeToPrefab not set from the editor");
        }
    }

    public Character LoadFromPlayerPrefs(CharacterTypeToPrefab.CharacterType characterType)
    {
        // The key is the type's enum name; for example, CharacterType.Vinnie uses "Vinnie".
        String charaSerialized = PlayerPrefs.GetString(Enum.GetName(typeof(CharacterTypeToPrefab.CharacterType), characterType), String.Empty);

        return LoadFromPlayerPrefs(characterType, charaSerialized);
    }

    public Character LoadFromPlayerPrefs(CharacterTypeToPrefab.CharacterType characterType, string characterSerialized)
    {
        //Load from prefab
        Character chara = characterTypeToPrefab.CloneCharacterComponentFromPrefab(characterType);

        // Nothing saved comes back as an empty string, so a character without a save keeps all
        // prefab values.
        if (characterSerialized == String.Empty)
        {
            return chara;
        }

        var properties = characterSerialized.Split(',');

        // A string with fewer than seven fields throws when indexed, and a non-numeric field makes
        // Int32.Parse throw.
        chara.Attack = Int32.Parse(properties[(int)CharacterProperty.Attack]);
        chara.Defense = Int32.Parse(properties[(int)CharacterProperty.Defense]);
        chara.Life = Int32.Parse(properties[(int)CharacterProperty.Life]);
        chara.RealLevel = Int32.Parse(properties[(int)CharacterProperty.RealLevel]);
        chara.UpgradedLevel = Int32.Parse(properties[(int)CharacterProperty.UpgradedLevel]);
        chara.Experience = Int32.Parse(properties[(int)CharacterProperty.Experience]);
        // Parses the "True" or "False" text that concatenating a bool writes during saving.
        chara.unlocked = Boolean.Parse(properties[(int)CharacterProperty.unlocked]);
        // Seven-field strings are accepted and leave SelectedSkin at the prefab's value.
        if (properties.Length > 7)
        {
            chara.SelectedSkin = Int32.Parse(properties[(int)CharacterProperty.SelectedSkin]);
        }

        return chara;
    }

    public Character LoadEnemyFromPlayerPrefs(CharacterTypeToPrefab.CharacterType characterType)
    {
        string charaSerialized = PlayerPrefs.GetString("nextEnemyStats", String.Empty);
        return LoadFromPlayerPrefs(characterType, charaSerialized);
    }

    public void SaveCharacterToPlayerPrefs(CharacterTypeToPrefab.CharacterType characterType, Character character)
    {
        // Produces text such as "3,1,2,4,4,120,True,0", in the order attack, defense, life, real
        // level, upgraded level, experience, unlocked, skin.
        string charaSerialized = 
                character.Attack + ","
                + character.Defense + ","
                + character.Life + ","
                + character.RealLevel + ","
                + character.UpgradedLevel + ","
                + character.Experience + ","
                + character.unlocked + ","
                + character.SelectedSkin;

        PlayerPrefs.SetString(Enum.GetName(typeof(CharacterTypeToPrefab.CharacterType), characterType), charaSerialized);
    }

    public void SaveEnemyToPlayerPrefs(Character character)
    {
        string charaSerialized = 
            character.Attack + ","
            + character.Defense + ","
            + character.Life + ","
            + character.RealLevel + ","
            + character.UpgradedLevel + ","
            + character.Experience + ","
            + character.unlocked + ","
            + character.SelectedSkin;

        PlayerPrefs.SetString("nextEnemyStats", charaSerialized);
    }
}
