/*
 * Holds a character's display data, base and upgraded stats, progression and unlock links.
 * CharacterLoader fills and saves it, and CharacterLevelUpgrader adds stat points.
 */
using System;
using UnityEngine;

/// <summary>
/// Character.cs: attribute to manage player character
/// </summary>
public class Character : MonoBehaviour
{
	public CharacterTypeToPrefab.CharacterType Type;
	public string characterName;
	public string characterDescription;

	public float pointsPrimary;
	public float pointsSecondary;
	public float pointsSpecial;

	public int Attack;
	/// <summary>
	/// Attack counts the points added on top of BaseAttack. The upgrader offers another point only
	/// while their sum is below 15.
	/// </summary>
	public int BaseAttack = 5;

	public int Life;
	public int BaseLife = 6;

	public int Defense;
	public int BaseDefense = 5;

	public int Experience;
	public int UpgradedLevel;
	public int RealLevel;
	public bool unlocked = false;
	public int SelectedSkin;
	public CharacterTypeToPrefab.CharacterType UnlockedBy;
	public CharacterTypeToPrefab.CharacterType Unlocks;

	public GameObject background;
}
