/*
 * Maps each CharacterType to a prefab assigned in the inspector. It produces standalone Character
 * objects copied from that prefab's component, which CharacterLoader then overwrites with saved
 * stats.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class CharacterTypeToPrefab : MonoBehaviour
{
	public List<CharsWithType> characters;

	[System.Serializable]
	public class CharsWithType
	{
		public string name;
		public GameObject character;
		public CharacterType type;
	}

	public enum CharacterType
	{
		Dinnamite = 0,
		Vinnie = 1,
		Kassandra = 2,
		XRaptor = 3,
		Fightonator = 4,
		Moolk = 5,
		Bonus = 6,
		Void = 7,
	}

	public CharsWithType GetCharsFromType(CharacterType type)
	{
		// First throws InvalidOperationException when no entry has the type, and takes the
		// earliest entry when several do.
		return characters.First (x => x.type == type);
	}

	public GameObject GetCharacterPrefab(CharacterType type)
	{
		var go = characters.First (x => x.type == type).character;
		// Writes the requested type onto the prefab's own Character component, so later reads of
		// its Type match the lookup key.
		go.GetComponent<Character>().Type = type;
		return go;
	}

	public Character CloneCharacterComponentFromPrefab(CharacterType type)
	{
		// Fields are copied one by one, so a field added to Character needs its own line here to
		// be carried over.
		Character output = new Character();
		Character input = GetCharacterPrefab(type).GetComponent<Character>();
		output.Type = input.Type;
		output.characterName = input.characterName;
		output.characterDescription = input.characterDescription;
		output.pointsPrimary = input.pointsPrimary;
		output.pointsSecondary = input.pointsSecondary;
		output.pointsSpecial = input.pointsSpecial;
		output.BaseAttack = input.BaseAttack;
		output.BaseLife = input.BaseLife;
		output.BaseDefense = input.BaseDefense;
		output.Attack = input.Attack;
		output.Life = input.Life;
		output.Defense = input.Defense;
		output.Experience = input.Experience;
		output.UpgradedLevel = input.UpgradedLevel;
		output.RealLevel = input.RealLevel;
		output.unlocked = input.unlocked;
        output.SelectedSkin = input.SelectedSkin;
		output.UnlockedBy = input.UnlockedBy;
		output.background = input.background;
		return output;
	}

}
