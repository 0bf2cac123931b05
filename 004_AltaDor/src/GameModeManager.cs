/*
 * Chooses between the online and offline versions of character selection, matchmaking and match
 * control, based on the Mode stored in PlayerPrefs. It also offers menu actions that write the
 * mode, round and difficulty for a later scene to read. Start treats both Offline and Survival as
 * offline and any other stored value as online. Each initializer acts only when both its online
 * and offline references are assigned. ContinueFromMenu, which every mode selector resets to 0,
 * decides whether the continue option is shown.
 */
using UnityEngine;
using System;

public class GameModeManager : MonoBehaviour 
{
	public enum HistoryDifficultyEnum
	{
		Normal,
		IronFist,
		OhMyTeeth,
	}


	public HistoryDifficultyEnum historyDiffilculty;

	public SelectCharacter selectCharacterOnline;
	public SelectCharacterOffline selectCharacterOffline;

	public GameObject matchMakingOnline;
	public GameObject matchMakingOffline;

	public GameObject matchControllerOnline;
	public GameObject matchControllerOffline;

	public GameObject continueOption;
	public UISprite fightSprite;

	/// <summary>
	/// Stays null if either select-character reference is missing, so ConfirmCharacter needs both
	/// assigned before Start runs.
	/// </summary>
	public SelectCharacterAbstract CurrentSelectCharacterMode{ get; set;}


	void Start()
	{
        Log.Debug("Awaking GameModeManager (Scene: " + Application.loadedLevelName + ")");
		// A missing Mode key defaults to Offline, so a first launch takes the offline path.
		if(PlayerPrefs.GetString("Mode", "Offline") == "Offline" || PlayerPrefs.GetString("Mode", "Offline") == "Survival")
        {
            InitializeSelectCharacter(true);
            InitializeMatchMaking(true);
			InitializeMatchController(true);
		}
		else
		{
			InitializeSelectCharacter(false);
			InitializeMatchMaking(false);
			InitializeMatchController(false);
		}
	}


	private void InitializeSelectCharacter(bool offline)
	{
	    if(selectCharacterOnline != null && selectCharacterOffline != null)
        {
            if(offline){
		       selectCharacterOnline.enabled = false;
               // Only the unused mode is disabled; the chosen component keeps whatever enabled
               // state it already has.
               CurrentSelectCharacterMode = selectCharacterOffline;
            }
            else{
			   selectCharacterOffline.enabled = false;
               CurrentSelectCharacterMode = selectCharacterOnline;
			}

		    CurrentSelectCharacterMode.Initialize();
	    }
	}

	private void InitializeMatchMaking(bool offline)
	{
		if(matchMakingOnline != null && matchMakingOffline != null)
		{
			if(offline){
				matchMakingOnline.SetActive(false);
				matchMakingOffline.SetActive(true);
			}
			else{
				matchMakingOffline.SetActive(false);
				matchMakingOnline.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Virtual, so a subclass may override how the match controllers are switched.
	/// </summary>
	protected virtual void InitializeMatchController(bool offline)
	{
		if(matchControllerOnline != null && matchControllerOffline != null)
		{
			if(offline){
				matchControllerOnline.SetActive(false);
				matchControllerOffline.SetActive(true);
			}
			else{
                Log.Debug("Initializing online match controller (gamemodemanager)");
				matchControllerOffline.SetActive(false);
				matchControllerOnline.SetActive(true);
			}
		}
	}

	public void ConfirmCharacter()
	{
		CurrentSelectCharacterMode.ConfirmCharacter();
	}

	public void SelectOnlineMode()
	{
		PlayerPrefs.SetInt("ContinueFromMenu", 0);
		PlayerPrefs.SetString("Mode", "Online");
		PlayerPrefs.SetInt("Round", 0); 
		EventSystem.RegisterEvent("Online mode selected");
	}

	public void SelectOfflineMode()
	{
		PlayerPrefs.SetInt("ContinueFromMenu", 0);
		PlayerPrefs.SetString("Mode", "Offline");
		PlayerPrefs.SetInt("Round", 0);
		EventSystem.RegisterEvent("Story mode selected");
    }

    public void SelectSurvivalMode()
    {
		PlayerPrefs.SetInt("ContinueFromMenu", 0);
        PlayerPrefs.SetString("Mode", "Survival");
        PlayerPrefs.SetInt("Round", 0);
        EventSystem.RegisterEvent("Survival mode selected");
        // Survival also resets its accumulated points to 0.
        PlayerPrefs.SetInt("SurvivalPoints", 0);
    }

    public void SelectEasyDifficulty()
    {
		// Also sets Mode to Offline and clears ContinueFromMenu and Round before the difficulty is
		// stored.
		SelectOfflineMode();
        PlayerPrefs.SetInt("Round", 0);
		// Stores the enum name, so Easy saves Normal, the Normal button saves IronFist and Hard
		// saves OhMyTeeth.
		PlayerPrefs.SetString("Difficulty", System.Enum.GetName(typeof(HistoryDifficultyEnum),HistoryDifficultyEnum.Normal));
		EventSystem.RegisterEvent("Normal Difficulty selected");
	}

	public void SelectNormalDifficulty()
	{
		SelectOfflineMode();
        PlayerPrefs.SetInt("Round", 0);
		PlayerPrefs.SetString("Difficulty", System.Enum.GetName(typeof(HistoryDifficultyEnum),HistoryDifficultyEnum.IronFist));
		EventSystem.RegisterEvent("IronFist Difficulty selected");
	}

	public void SelectHardDifficulty()
	{
		SelectOfflineMode();
        PlayerPrefs.SetInt("Round", 0);
		PlayerPrefs.SetString("Difficulty", System.Enum.GetName(typeof(HistoryDifficultyEnum),HistoryDifficultyEnum.OhMyTeeth));
		EventSystem.RegisterEvent("OhMyTeeth Difficulty selected");
	}

	public void ContinueLastMatch()
    {
		Application.LoadLevel("SearchingMatch");
	}

	public void EnableContinueOption()
	{
		if(continueOption == null)
		{
			return;
		}

		// Continue is offered only for non-online modes that were flagged with ContinueFromMenu
		// set to 1.
		if(PlayerPrefs.GetString("Mode", "Offline") != "Online"
            && PlayerPrefs.GetInt("ContinueFromMenu", 0) == 1)
        {
			continueOption.SetActive(true);
			fightSprite.spriteName = "Boton3"; 
			// Makes NGUI redraw the widget after its sprite name changes.
			fightSprite.MarkAsChanged();
		}
		else
		{
			continueOption.SetActive(false);
			fightSprite.spriteName = "Boton1"; 
			fightSprite.MarkAsChanged();
        }
	}
}
