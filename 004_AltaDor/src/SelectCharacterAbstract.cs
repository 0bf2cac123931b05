/*
 * Drives a character selection screen: Initialize restores the saved character type,
 * ShowCharacterInfo rebuilds the on-screen character from its prefab and saved data, and
 * ConfirmCharacter stores the choice and hands off to the subclass. SwiperController moves the
 * selection by calling ChangeCharacterWhenSwipe and then ShowCharacterInfo, and it reads
 * selectedFinished to stop taking swipes after confirmation. Subclasses supply OwnStart, which
 * runs during Initialize, and OwnConfirmCharacter, which runs after a confirmed choice.
 */
using UnityEngine;
using System;
using Zaltavex.Util;

public abstract class SelectCharacterAbstract : MonoBehaviour
{
	public CharacterTypeToPrefab.CharsWithType characterSelected;
	public CharacterTypeToPrefab characterTypeToPrefab;
	public CharacterLevelUpgrader characterLevelUpgrader;
	protected CharacterTypeToPrefab.CharacterType characterTypeSelected;
	public CharacterLoader characterLoader;
	public UILabel nameLabel;
	public UILabel subnameLabel;
	public GameObject characterPivot;
	public Character character;
	public GameObject characterShown;
	protected SwiperController swipeController;
	/// <summary>
	/// Set true by ConfirmCharacter; SwiperController ignores mouse and touch input while it is
	/// true.
	/// </summary>
	public bool selectedFinished;
	public GameObject gemsParent;
	public GameObject LockedCharacterSprite;
	public GameObject LoadingPanel;
	public string onCharacterChangedSoundEvent;
	public SkinLoader skinLoader;
	
	public void Initialize ()
	{
		if (skinLoader != null) {
			skinLoader.characterController = this;
		}
		
		selectedFinished = false;
		OwnStart ();

		//Events
		swipeController = GameObject.FindObjectOfType<SwiperController> ();
		if (swipeController != null) {
			swipeController.swipeEvent += OnEnableDisable;
		}
		// Any exception, whether from reading the saved key or from the type lookup, falls back to
		// the Dinnamite type; the same key is written by ConfirmCharacter.
		try {
			characterTypeSelected = PuppyPlayerPrefs.Deserialize<CharacterTypeToPrefab.CharacterType> ("PlayerCharacterType");
			characterSelected = characterTypeToPrefab.GetCharsFromType (characterTypeSelected);
		} catch (Exception) {
			Log.Debug ("No character detected. Defaulting to Afro Dynamite");
			characterTypeSelected = CharacterTypeToPrefab.CharacterType.Dinnamite;
			characterSelected = characterTypeToPrefab.GetCharsFromType (characterTypeSelected);
		}
		ShowCharacterInfo ();
		characterLevelUpgrader.OnCharacterChanged (true);
	}

	protected abstract void OwnStart ();
	
	/// <summary>
	/// Returns -1 when the selection is not in the list; SwiperController then steps to index 0, or
	/// wraps to the last index.
	/// </summary>
	public int GetIndexOfCharacterSelected ()
	{
		return characterTypeToPrefab.characters.IndexOf (characterSelected);
	}

	public void ChangeCharacterWhenSwipe (int index)
	{
		characterTypeSelected = characterTypeToPrefab.characters [index].type;
		characterSelected = characterTypeToPrefab.GetCharsFromType (characterTypeSelected);
	}

	public void ShowCharacterInfo ()
	{
		// Rebuilds the display for characterSelected; any earlier instance is destroyed first, so
		// only one character sits under the pivot.
		character = characterLoader.LoadFromPlayerPrefs (characterSelected.type);
		// Only a stored 0, or no stored value, plays the change sound.
		if (PlayerPrefs.GetInt ("SoundDisabled", 0) == 0) {

			AkSoundEngine.PostEvent (onCharacterChangedSoundEvent, gameObject);
		}
		if (characterShown != null) {
			GameObject.DestroyImmediate (characterShown);
			characterShown = null;
		}
		// The pivot must move before Instantiate, which places the new object at the pivot's world
		// position.
		ChangePositionIfConcreteCharacter ();
		characterShown = (GameObject)Instantiate (characterTypeToPrefab.GetCharacterPrefab (characterTypeSelected), characterPivot.transform.position, Quaternion.identity);

		characterShown.transform.parent = characterPivot.transform;
		// Scale is reset after parenting, so the prefab shows at unit scale under the pivot.
		characterShown.transform.localScale = Vector3.one;
		if (skinLoader != null)
			characterShown.GetComponent<SkinManager>().OnSkinInfoLoaded = skinLoader.LoadCharacterSkins;

		nameLabel.text = character.characterName;
		// A level above 1 counts as unlocked whatever the stored flag says.
		if(character.RealLevel > 1)
			character.unlocked = true;
		if (!character.unlocked) {
			if (skinLoader != null)
			    skinLoader.ResetSkinGrid ();
			Log.Debug (character.characterName);
			Log.Debug ("unlocked by: " + character.UnlockedBy.ToString ());
			Log.Debug ("Statistics:");
			Log.Debug (PlayerPrefs.GetString (character.UnlockedBy.ToString () + "Statistics"));
			Log.Error("WARNING: Code to check if character is unlocked is commented!!!");
			if (!character.unlocked) {

				// Locked characters show a hidden name and a black-tinted sprite under the lock
				// overlay.
				nameLabel.text = "?????";

				characterShown.GetComponent<SpriteRenderer> ().color = Color.black;
				LockedCharacterSprite.SetActive (true);
			}
		} else {

			characterShown.GetComponent<SkinManager> ().UpdateSkin (character.SelectedSkin);
			if (skinLoader != null)
				skinLoader.LoadCharacterSkins ();
			LockedCharacterSprite.SetActive (false);
		}
	}

	private void ChangePositionIfConcreteCharacter ()
	{
		switch (characterTypeSelected) {		
		case CharacterTypeToPrefab.CharacterType.XRaptor:
			characterPivot.transform.localPosition = new Vector3 (15f, -81f, -1f);
			break;
		case CharacterTypeToPrefab.CharacterType.Fightonator:
			characterPivot.transform.localPosition = new Vector3 (37f, -84f, -1f);
			break;
		case CharacterTypeToPrefab.CharacterType.Moolk:
			characterPivot.transform.localPosition = new Vector3 (66f, -81f, -1f);
			break;
		default:
			characterPivot.transform.localPosition = new Vector3 (0, -81f, -1f);
			break;
		}
	}
	
	public void ConfirmCharacter ()
	{
   
        // Only unlocked characters can be confirmed; otherwise a notification names the character
        // given by UnlockedBy.
        if (character.unlocked) {
            Disable();
            LoadingPanel.SetActive(true);
            
            //Local selecting information
            selectedFinished = true;
            
            // Saved under the key that Initialize reads on the next run.
            PuppyPlayerPrefs.Serialize("PlayerCharacterType", characterSelected.type);
            
            EventSystem.RegisterEvent("Character Selected: " + characterSelected.type);

            OwnConfirmCharacter();
        }
        else
        {
            Notification.Show(
                newTitle: Localization.Get("CHARACTER_LOCKED"), 
                newText: Localization.Get("CHARACTER_LOCKED_MESSAGE") + " " + characterTypeToPrefab.GetCharsFromType(character.UnlockedBy).name);
        }
		
	}

	private bool isCharacterType (CharacterTypeToPrefab.CharacterType character)
	{
		foreach (CharacterTypeToPrefab.CharacterType type in Enum.GetValues(typeof(CharacterTypeToPrefab.CharacterType))) {
			if(character == type){
				return true;
			}
		}
		return false;
	}

	protected abstract void OwnConfirmCharacter ();

	public void OnEnableDisable (bool state)
	{

	}
	
	public void Disable ()
	{
		// GetComponentInChildren returns a single UIButton, so only the first one found on this
		// object or its children is toggled.
		this.GetComponentInChildren<UIButton> ().enabled = false;
	}
	
	public void Enable ()
	{
		this.GetComponentInChildren<UIButton> ().enabled = true;
	}
}
