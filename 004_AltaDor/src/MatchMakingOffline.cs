/*
 * Picks and prepares the next offline opponent once the player's character has loaded. Awake reads
 * the chosen character and registers SelectNextCombat as the loaded callback. SelectNextCombat
 * gets a type from HasAvailableMatch, CreateEnemyCharacter scales and saves that enemy, and
 * LaunchCombat records it and loads the fight scene. Progress lives in the "enemiesWon"
 * PlayerPrefs string, a comma-prefixed list of launched opponents; its entry count sets both the
 * enemy's level and when the Bonus and Moolk fights come.
 */
using PuppySharedData;
using System;
using UnityEngine;
using Zaltavex.Util;

public class MatchMakingOffline : MonoBehaviour
{
	#region Properties
	private CharacterTypeToPrefab.CharacterType characterSelected;
	/// <summary>
	/// This is a copy of the "enemiesWon" string taken in SelectNextCombat. HasAvailableMatch reads
	/// it to avoid repeating opponents in Offline mode.
	/// </summary>
	private string enemiesWon;

	public MatchmakingFunctions matchmakingFunctions;
	#endregion
	
	#region MonoBehavior Methods
	protected void Awake()
	{		
		characterSelected = PuppyPlayerPrefs.Deserialize<CharacterTypeToPrefab.CharacterType>("PlayerCharacterType");
		matchmakingFunctions.OnPlayerCharacterLoaded = new MatchmakingFunctions.PlayerCharacterLoaded(SelectNextCombat);
	}
	#endregion
	
	#region Methods

	public void SelectNextCombat(Character playerCharacter)
	{
		enemiesWon = PlayerPrefs.GetString("enemiesWon", String.Empty);

		// Offline mode always launches a fight, falling back to Moolk when Void is returned.
		// Survival launches nothing on Void, and any other Mode value does nothing.
		if (PlayerPrefs.GetString("Mode", "Offline") == "Offline")
		{
			CharacterTypeToPrefab.CharacterType nextOponent = HasAvailableMatch(true);
            if (nextOponent == CharacterTypeToPrefab.CharacterType.Bonus)
			{
				CreateEnemyCharacter(nextOponent, playerCharacter);
				matchmakingFunctions.LoadGameFighterOponent(nextOponent);
				LaunchCombat(nextOponent); 
			}
            else if (nextOponent != CharacterTypeToPrefab.CharacterType.Void)
			{
				CreateEnemyCharacter(nextOponent, playerCharacter);
				matchmakingFunctions.LoadGameFighterOponent(nextOponent);
				LaunchCombat(nextOponent);
			}
			else
			{
				nextOponent = CharacterTypeToPrefab.CharacterType.Moolk;
				CreateEnemyCharacter(nextOponent, playerCharacter);
				matchmakingFunctions.LoadGameFighterOponent(nextOponent);
				LaunchCombat(nextOponent); 
			}

		}
		else if (PlayerPrefs.GetString("Mode", "Offline") == "Survival")
		{
			CharacterTypeToPrefab.CharacterType nextOponent = HasAvailableMatch(false);

			if (nextOponent != CharacterTypeToPrefab.CharacterType.Void)
			{
				CreateEnemyCharacter(nextOponent, playerCharacter);
				matchmakingFunctions.LoadGameFighterOponent(nextOponent);
				LaunchCombat(nextOponent, true);
			}
		}
	}

	private void LaunchCombat(CharacterTypeToPrefab.CharacterType oponentType, bool randomizeScenery = false)
	{
		// Appending ",Name" before the scene loads is what advances the count: "" counts 0 and
		// ",A" counts 1.
		string enemiesWon = PlayerPrefs.GetString("enemiesWon", String.Empty);
		enemiesWon += "," + Enum.GetName(typeof(CharacterTypeToPrefab.CharacterType), oponentType);
		PlayerPrefs.SetString("enemiesWon", enemiesWon);
		PlayerPrefs.Save();

		// Bonus opponents swap the central panel for the bonus panel and load the Bonus scene; all
		// others load Game.
		if (oponentType == CharacterTypeToPrefab.CharacterType.Bonus)
		{
			matchmakingFunctions.panelBonus.gameObject.SetActive(true);
			matchmakingFunctions.panelCentral.gameObject.SetActive(false);
			StartCoroutine(matchmakingFunctions.LoadFighterChangeScene(oponentType, "Bonus"));
		}
		else
			StartCoroutine(matchmakingFunctions.LoadFighterChangeScene(oponentType, "Game"));
	}

	private void CreateEnemyCharacter(CharacterTypeToPrefab.CharacterType type, Character playerCharacter)
	{
		// Splitting on commas gives one more element than the number of opponents launched so far,
		// hence the - 1. For example ",A,B" gives 2.
		int enemiesLevel = PlayerPrefs.GetString("enemiesWon", String.Empty).Split(new char[] { ',' }).Length - 1;
		Log.Debug("Loading enemy: " + type);
		Character character = matchmakingFunctions.typeToPrefab.CloneCharacterComponentFromPrefab(type);
		Log.Debug("Enemy loaded: " + character.characterName);

		if (type != CharacterTypeToPrefab.CharacterType.Bonus)
		{
			// The Offline level is count + 1 up to a count of 3, then equal to the count: counts
			// 0, 3 and 4 give levels 1, 4 and 4.
			if (PlayerPrefs.GetString("Mode", "Offline") == "Offline")
			{
				character.RealLevel = enemiesLevel + 1;
				
				if (enemiesLevel > 3)
				{
					character.RealLevel = enemiesLevel;
				}
			}
			else if (PlayerPrefs.GetString("Mode", "Offline") == "Survival")
			{
				character.RealLevel = enemiesLevel + 1;
			}

			
			Log.Debug("Generating stats for enemy level " + character.RealLevel);

			// Each level adds one point to a random attack, defense or life stat, since integer
			// Random.Range(0, 3) returns 0, 1 or 2. Bonus enemies keep their prefab stats.
			for (int i = 0; i < character.RealLevel; i++)
			{
				int rand = UnityEngine.Random.Range(0, 3);

				switch (rand)
				{
					case 0: //"attack"
						character.Attack += 1;
						break;
					case 1: //"defense" 
						character.Defense += 1;
						break;
					case 2: //"life"
						character.Life += 1;
						break;
					default:
						break;
				}
			}
		}
		
		// If the user has selected the same character and skin, change enemy skin
		if (characterSelected == type)
		{
			// When both fighters use the same character and skin, the enemy takes skin 1, or skin
			// 2 if the player is on skin 1.
			if (playerCharacter.SelectedSkin == character.SelectedSkin)
				if (playerCharacter.SelectedSkin != 1)
					character.SelectedSkin = 1;
				else if (playerCharacter.SelectedSkin != 2)
					character.SelectedSkin = 2;
		}

		Log.Debug("Saving enemy");
		matchmakingFunctions.characterLoader.SaveEnemyToPlayerPrefs(character);

		PuppyPlayerPrefs.Serialize("EnemyCharacterType", type);
	}
	
	private CharacterTypeToPrefab.CharacterType HasAvailableMatch(bool historyMode)
	{
		string playerType = Enum.GetName(typeof(CharacterTypeToPrefab.CharacterType), characterSelected);

		CharacterTypeToPrefab.CharacterType enemyType = CharacterTypeToPrefab.CharacterType.Void;
		try
		{
			enemyType = PuppyPlayerPrefs.Deserialize<CharacterTypeToPrefab.CharacterType>("EnemyCharacterType");
		}
		catch
		{ }
		
		//Obteniendo la cuenta de los enemigos vencidos
		int lvlEnemies = PlayerPrefs.GetString("enemiesWon", string.Empty).Split(new char[] { ',' }).Length - 1;
		
		//En el modo Offline, si existen 3 personajes vencidos, se le otorga uno de los bonus
		if (historyMode)
		{
			// In Offline mode a count of 3 returns Bonus and a count of 5 returns Moolk; other
			// counts fall through to a random pick.
			if (lvlEnemies == 3)
				return CharacterTypeToPrefab.CharacterType.Bonus;
			
			//en el modo offline, si han sido vencido los personajes del bonus, se le otorga el camue
			if (lvlEnemies == 5)
				return CharacterTypeToPrefab.CharacterType.Moolk;
		}

		//Obteniendo un random type para el siguiente combate
		bool enemyFound = false;

		while (!enemyFound)
		{
			// The random index covers only the first Length - 3 entries of Enum.GetValues, and
			// Moolk and Bonus are also skipped explicitly below.
			CharacterTypeToPrefab.CharacterType enemyTypeRandom = (CharacterTypeToPrefab.CharacterType)Enum.GetValues(typeof(CharacterTypeToPrefab.CharacterType)).GetValue(UnityEngine.Random.Range(0, Enum.GetValues(typeof(CharacterTypeToPrefab.CharacterType)).Length -3));
			string enemyTypeString = enemyTypeRandom.ToString();

			if (enemyTypeRandom != CharacterTypeToPrefab.CharacterType.Moolk && enemyTypeRandom != CharacterTypeToPrefab.CharacterType.Bonus)
			{
				// Offline keeps a type whose name does not appear in the enemiesWon string and
				// differs from the player's; Survival keeps any type other than the last stored
				// enemy. The loop repeats until one matches.
				if (historyMode && (!(enemiesWon.Contains(enemyTypeString)) && enemyTypeString != playerType) || 
				    (!historyMode && enemyTypeRandom != enemyType))
				{
					enemyFound = true;
					return enemyTypeRandom;
				}
			}
		}

		return CharacterTypeToPrefab.CharacterType.Void;
	}
	#endregion
}
