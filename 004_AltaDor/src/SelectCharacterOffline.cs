/*
 * Confirming an offline character clears enemiesWon, copies the character's three point values
 * into the number keys and zeroes the point keys. After 2 seconds it loads the character's
 * Presentation scene in Offline mode, or SearchingMatch in Survival.
 */
using UnityEngine;
using PuppySharedData;
using System;

public class SelectCharacterOffline : SelectCharacterAbstract
{
    protected override void OwnStart()
    {
    }

    protected override void OwnConfirmCharacter()
    {
		// Emptying enemiesWon restarts the opponent count that MatchMakingOffline uses for enemy
		// levels and the Bonus fight.
		PlayerPrefs.SetString("enemiesWon", string.Empty);
		PlayerPrefs.SetInt("numberPrimary", (int)character.pointsPrimary);
		PlayerPrefs.SetInt("numberSecondary", (int)character.pointsSecondary);
		PlayerPrefs.SetInt("numberSpecial", (int)character.pointsSpecial);
		PlayerPrefs.SetInt("pointsPrimary", 0);
		PlayerPrefs.SetInt("pointsSecondary", 0);
		PlayerPrefs.SetInt("pointsSpecial", 0);

		Zaltavex.Util.PuppyPlayerPrefs.Serialize("nextEnemy", CharacterTypeToPrefab.CharacterType.Dinnamite);
		Invoke("LoadingSearchingMatch", 2);
    }

	private void LoadingSearchingMatch()
	{
		if (PlayerPrefs.GetString("Mode", "Offline") == "Offline")
		{
			string levelName = Enum.GetName(typeof(CharacterTypeToPrefab.CharacterType), characterSelected.type) + "Presentation";
			Application.LoadLevel(levelName);
		}
		else if (PlayerPrefs.GetString("Mode", "Offline") == "Survival")
			Application.LoadLevel("SearchingMatch");
	}
}
