using UnityEngine;
using Zaltavex.Util;
using UnityEngine.SceneManagement;

public class MatchmakingFunctions : MonoBehaviour
{

	/// <summary>
	/// Represent the method taht will be called when the players loads his character
	/// </summary>
	/// <param name="playerCharacter">The character object</param>
	public delegate void PlayerCharacterLoaded (Character playerCharacter);

	/// <summary>
	/// Event fired when the player character is loaded
	/// </summary>
	public PlayerCharacterLoaded OnPlayerCharacterLoaded;

	/// <summary>
	/// Represents the method that will be called when the scene will be changed
	/// </summary>
	/// <param name="scene">The scene that will be loaded</param>
	public delegate void changeSceneEvent (string scene);

	/// <summary>
	/// Event fired when the scene is about to change
	/// </summary>
	public changeSceneEvent OnBeforeChangeScene;
	
	/// <summary>
	/// Prefab with relation between character type enum and the prefab of the character
	/// </summary>
	public CharacterTypeToPrefab typeToPrefab;
	
	public GameObject playerFighterPivot;
	public GameObject enemyFighterPivot;
	public CharacterLoader characterLoader;
	public TweenTransform upperTween;
	public TweenTransform bottomTween;
	public UILabel playerLabel;
	public UILabel enemyLabel;
	public UILabel playerRank;
	public UILabel enemyRank;
	public UILabel RoundLabel;
	public GameObject panelCentral;
	public GameObject panelExternal;
	public GameObject panelBonus;
	public GameObject loadingPanel;
	public GameObject gameFighterGOP1;
	public GameObject gameFighterGOP2;
	public GameObject gearsSpinning;
	public GameObject FightSprite;

	/// <summary>
	/// Represents the player level
	/// </summary>
	protected int playerLevel;

	int round;
		
	public void Start ()
	{
		LoadGameFighterPlayer();
		round = PlayerPrefs.GetInt("Round",0);
		round++;
		PlayerPrefs.SetInt("Round",round);
		RoundLabel.text = Localization.Get("ROUND") + " " + round.ToString();
	}

	/// <summary>
	/// Loads the game fighter player
	/// </summary>
	private void LoadGameFighterPlayer()
	{
		try {
			var type = PuppyPlayerPrefs.Deserialize<CharacterTypeToPrefab.CharacterType>("PlayerCharacterType");
			
			gameFighterGOP1 = (GameObject)Instantiate(typeToPrefab.GetCharacterPrefab(type));
			gameFighterGOP1.transform.parent = playerFighterPivot.transform;
			gameFighterGOP1.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			RecolocateFighterIfConcrete(playerFighterPivot,type,1);
			gameFighterGOP1.transform.position = playerFighterPivot.transform.position;

			var character = characterLoader.LoadFromPlayerPrefs(type);
			playerLabel.text = gameFighterGOP1.GetComponent<Character>().characterName;
			playerRank.text = "Level " + character.RealLevel.ToString();
			playerLevel = character.RealLevel;		
			gameFighterGOP1.GetComponent<SkinManager>().UpdateSkin(character.SelectedSkin);
			if(OnPlayerCharacterLoaded != null)
			{
				OnPlayerCharacterLoaded(character);
			}
		
		}
		catch(System.Exception exc) {
			Log.Error(exc.Message);
			Application.LoadLevel("CharacterSelector");
		}
	}

	/// <summary>
	/// Loads the game fighter oponent.
	/// </summary>
	public void LoadGameFighterOponent(CharacterTypeToPrefab.CharacterType type)
	{
		Log.Debug("Loading enemy on scene");
		gearsSpinning.SetActive(false);
		if(gameFighterGOP2 != null)
		{
			Log.Debug("Enemy already on screen. Destroying");
			Destroy(gameFighterGOP2);
		}	
		
		gameFighterGOP2 = (GameObject)Instantiate(typeToPrefab.GetCharacterPrefab(type));
		Character c_player2 = characterLoader.LoadEnemyFromPlayerPrefs(type);
		gameFighterGOP2.transform.parent = enemyFighterPivot.transform;
		gameFighterGOP2.GetComponent<SkinManager>().UpdateSkin(c_player2.SelectedSkin);
		Log.Debug("Enemy loaded on scene");
		gameFighterGOP2.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		if(type == CharacterTypeToPrefab.CharacterType.Moolk)
		{
			enemyFighterPivot.transform.localPosition = new Vector3(-170,-236,-10);
		}
		else if(type == CharacterTypeToPrefab.CharacterType.Fightonator)
		{
			enemyFighterPivot.transform.localPosition = new Vector3(-170,-236,-10);
		}
		else
		{
			enemyFighterPivot.transform.localPosition = new Vector3(0,-236,-10);
		}
		gameFighterGOP2.transform.position = enemyFighterPivot.transform.position;
		enemyLabel.text = c_player2.characterName;
		enemyRank.text = "Level " + c_player2.RealLevel.ToString();
	}

	/// <summary>
	/// Used to modify the X axis of the characters that dont fit in position (0,0,0).
	/// </summary>
	/// <param name="fighterPivot">Fighter pivot.</param>
	/// <param name="characterType">Character type.</param>
	/// <param name="orientation">1 si está a la izquierda, -1 si está a la derecha</param>
	private void RecolocateFighterIfConcrete (GameObject fighterPivot, CharacterTypeToPrefab.CharacterType characterType,int orientation)
	{
		switch (characterType)
		{
		case CharacterTypeToPrefab.CharacterType.Moolk:
			fighterPivot.transform.localPosition = new Vector3(170*orientation,-236,-10);
			break;
		case CharacterTypeToPrefab.CharacterType.XRaptor:
			fighterPivot.transform.localPosition = new Vector3(80*orientation, -236, -10);
			break;
		case CharacterTypeToPrefab.CharacterType.Fightonator:
			fighterPivot.transform.localPosition = new Vector3(136*orientation, -236, -10);
			break;
		case CharacterTypeToPrefab.CharacterType.Kassandra:
			fighterPivot.transform.localPosition = new Vector3(25*orientation, -236, -10);
			break;
		default:
			fighterPivot.transform.localPosition = new Vector3(0, -236, -10);
			break;	
		}
	}

	/// <summary>
	/// After pressed Acept buton, load fighter and oponent, and change scene
	/// </summary>
	public System.Collections.IEnumerator LoadFighterChangeScene(CharacterTypeToPrefab.CharacterType oponentType, string scene)
	{
		upperTween.gameObject.GetComponent<WwiseSoundEvent>().LaunchEventWithDelay();
		yield return new WaitForSeconds(1);
		upperTween.enabled = true;
		bottomTween.enabled = true;
		yield return new WaitForSeconds(1);
		FightSprite.SetActive(true);
		if(FindObjectOfType<DontDestroyOnLoadMusic>() != null)
		{
			Destroy(FindObjectOfType<DontDestroyOnLoadMusic>().gameObject);
		}
		yield return new WaitForSeconds(1);
		
		SceneManager.LoadScene(scene);
	}
}
