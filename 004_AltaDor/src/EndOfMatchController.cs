/*
 * Builds the post-match screen from values the match left in PlayerPrefs. The result picks which
 * banner and labels show, the experience bar starts at the pre-match experience, and the teeth
 * label starts at the total minus what was just earned. StartAnimations then counts the teeth up,
 * steps the experience bar frame by frame toward the character's current experience, and shows any
 * character unlocked in the match. The upgrade buttons open and close a level-up panel and keep
 * the level-up button visible while unspent levels remain.
 */
using System;
using System.Collections;
using Zaltavex.Util;
using AltaDor.Platform;
using UnityEngine;
using AltaDor.Platform;

public class EndOfMatchController : MonoBehaviour{
    public UILabel currentTeeth;
    public UILabel teethGained;

    public GameObject WinSprite;
    public GameObject LooseSprite;
    public GameObject WinBonusSprite;
    public GameObject LooseBonusSprite;
    public GameObject WinGameSprite;

    public UILabel LabelInfoWhite;
    public UILabel LabelInfoBlue;

    public UILabel fighterLabel;
    public UILabel LevelLabel;
    public UILabel ExpLabel;
    public UISlider ExperienceSlider;

    public UITweener[] LevelUpTweens;

    public UITweener RewardsUpTween;

    public GameObject CharacterUnlockedPanel;

    public GameObject LevelUpFlash;
    public GameObject LevelUpButton;
    public GameObject NextBattleButton;
    public CharacterLoader CharacterLoader;
    public CharacterLevelUpgrader LevelController;
    public GameObject UpgradeCharacterPanel;
    public SelectCharacter selectCharacter;

    /// <summary>
    /// Loaded in Start and replaced with the upgrader's current character when the upgrade panel
    /// opens. The experience and level checks read whichever one is current.
    /// </summary>
    private Character character;
    private bool CharacterUnlocked = false;
    private CharacterTypeToPrefab.CharacterType CharacterUnlockedType;

    void Start(){
        // The character type saved by an earlier scene selects which stored character to load.
        CharacterTypeToPrefab.CharacterType characterType = PuppyPlayerPrefs.Deserialize<CharacterTypeToPrefab.CharacterType>("PlayerCharacterType");
        character = CharacterLoader.LoadFromPlayerPrefs(characterType);
        fighterLabel.text = character.characterName;

        if (PlayerPrefs.GetString("Match_Result").Equals("Win")){
            WinSprite.SetActive(true);
            LabelInfoWhite.text = Localization.Get("ROUND") + " " + PlayerPrefs.GetInt("Round", 0);
            LabelInfoBlue.text = Localization.Get("COMPLETED");
        }
        else if (PlayerPrefs.GetString("Match_Result").Equals("BonusWin")){
            WinBonusSprite.SetActive(true);
            LabelInfoWhite.text = string.Empty;
            LabelInfoBlue.text = string.Empty;
        }
            
        else if (PlayerPrefs.GetString("Match_Result").Equals("StoryWin")){
            WinGameSprite.SetActive(true);
            NextBattleButton.SetActive(false);
            LabelInfoWhite.text = character.characterName;
            LabelInfoBlue.text = Localization.Get("HISTORY_MODE_WON");
        }
        else if (PlayerPrefs.GetString("Match_Result").Equals("BonusLoose")){
            LooseBonusSprite.SetActive(true);
            LabelInfoWhite.text = string.Empty;
            LabelInfoBlue.text = string.Empty;
        }
        else{
            // Any other or missing result, including a plain loss, lands here. The next-battle
            // button stays only in online mode.
            LabelInfoWhite.text = Localization.Get("ROUND") + " " + PlayerPrefs.GetInt("Round", 0);
            LabelInfoBlue.text = Localization.Get("COMPLETED");
            LooseSprite.SetActive(true);
            if(PlayerPrefs.GetString("Mode", "Offline") != "Online"){
                NextBattleButton.SetActive(false);
            }
        }
        // Called with no increment, this draws the bar at the experience held before this match.
        CalculateExperienceUI();

        StoreVirtualizer.Initialize();
        int teethGainedInCombat = PlayerPrefs.GetInt("TeethGained", 0);
        // Shows the balance before the match, so the count-up in StartAnimations runs from it to
        // the current total.
        currentTeeth.text = (StoreVirtualizer.getTeeth() - teethGainedInCombat).ToString();
        teethGained.text = "+" + teethGainedInCombat;
        // Gains above 50 show a face glyph instead of the number.
        if (teethGainedInCombat > 50){
            teethGained.text = "ò_ó";
        }
        // A value of -1 means no unlock; otherwise the stored int is the unlocked character's
        // type. StartAnimations deletes the key after showing the unlock.
        CharacterUnlocked = PlayerPrefs.GetInt("CharacterUnlocked", -1) != -1;
        if (CharacterUnlocked){
            CharacterUnlockedType = (CharacterTypeToPrefab.CharacterType) PlayerPrefs.GetInt("CharacterUnlocked", 0);
        }
    }

	public void StartAnimations()
	{
        // Counts the label up from its shown value to the current balance, one per frame, after a
        // one-second delay.
        AnimateText(currentTeeth, StoreVirtualizer.getTeeth(), 1, 1f);

        StartCoroutine(AnimateSliderCoroutine(0.5f));

        if(CharacterUnlocked){
            RewardsUpTween.PlayForward();
            CharacterUnlockedPanel.SetActive(true);
            CharacterUnlockedPanel.GetComponentInChildren<CharacterIcons>().SetCharacter(CharacterUnlockedType);
            PlayerPrefs.DeleteKey("CharacterUnlocked");
        }

	}

	public void UpgradeButtonClick()
	{
        LevelUpButton.SetActive(false);
	    UpgradeCharacterPanel.SetActive(true);
	    selectCharacter.Initialize();
        character = LevelController.currentCharacter;
	}

	public void CloseCharacterPanelClick()
	{
        UpgradeCharacterPanel.SetActive(false);
        // Shows the level-up button again while the character has levels not yet spent on
        // upgrades.
        if(character.RealLevel > character.UpgradedLevel){
            LevelUpButton.SetActive(true);
        }
	}

	private void AnimateText(UILabel label, int points, int textSpeed, float delay = 0)
    {
        StartCoroutine(TeethAnimationTextCoroutine(label, points, textSpeed, delay));
    }

    private IEnumerator TeethAnimationTextCoroutine(UILabel label, int points, int textSpeed, float delay)
    {
        // The count starts from the number the label shows, which Start set to the pre-match
        // balance.
        int counter = int.Parse(label.text);
        yield return new WaitForSeconds(delay);

        teethGained.gameObject.GetComponent<TweenScale>().enabled = true;
        teethGained.gameObject.GetComponent<TweenPosition>().enabled = true;
        // The Wwise playing ID is kept so that only this sound is stopped when counting ends. With
        // sound disabled, nothing is posted or stopped.
        uint eventid = 0;
        if (PlayerPrefs.GetInt("SoundDisabled", 0) == 0)
        {
            eventid = AkSoundEngine.PostEvent("Play_Menu_TeethPoints", gameObject);
        }
        while (counter < points)
        {
            counter += textSpeed;
            label.text = counter.ToString();
            yield return null;
        }
        if(PlayerPrefs.GetInt("SoundDisabled", 0) == 0)
            AkSoundEngine.StopPlayingID(eventid);
        // Sets the exact target, since steps larger than one could pass it.
        label.text = points.ToString();
    }

    /* UI Bar calculation */
    private bool CalculateExperienceUI(float incrementPercent = 0, int loop = 0)
    {
        // Each call draws one frame of the bar. Loop counts frames, and incrementPercent is the
        // share of this level's requirement added per frame, starting from the pre-match
        // experience. It returns true while the bar has not yet reached the current experience and
        // false once it has, which ends the animation loop.
        LevelLabel.text = character.RealLevel.ToString();

        int experienceNeeded = CalculateLevelExperience(character.RealLevel);
        // Experience is progress inside the current level, so subtracting the last gain goes
        // negative when the match caused a level-up.
        float exp = character.Experience - PlayerPrefs.GetInt("XpGainedLastCombat", 0);
        // Example: level 5 needs 5*(25+15)=200, so 0.005 per frame adds 1 point and frame 10 spans
        // pre-match experience +9 to +10.
        float startExp = exp + (incrementPercent * experienceNeeded * (loop - 1));
        float endExp = exp + (incrementPercent * experienceNeeded * loop);
        bool finished = true;

        if (endExp >= character.Experience){
            //Slider now will fill to the max
            endExp = character.Experience;
            //and finish the transition
            finished = false;
        }
        // A negative end means the bar is still inside the previous level, so it shows that level
        // against that level's requirement. For example, -30 at level 5 becomes 118 of 148 at
        // level 4.
        if (endExp < 0) {
            LevelLabel.text = (character.RealLevel - 1).ToString();
            experienceNeeded = CalculateLevelExperience(character.RealLevel - 1);
            endExp += experienceNeeded;
        }else if (startExp < 0) {
            LevelUpFlash.SetActive(true);
            LevelUpButton.SetActive(true);
            foreach (UITweener levelTween in LevelUpTweens){
                levelTween.enabled = true;
                levelTween.PlayForward();
            }
        }

        ExpLabel.text = Math.Round(endExp) + " / " + experienceNeeded + " " + Localization.Get("XP");
        // Fill fraction from 0 to 1 within the level shown.
        ExperienceSlider.value = endExp/experienceNeeded;
        // Runs once the bar has reached the character's current experience.
        if (!finished){
            if (character.RealLevel > character.UpgradedLevel){
                LevelUpButton.SetActive(true);
            }
            // At level 30 the max-level text and a full bar replace the experience figures.
            if (character.RealLevel == 30) {
                ExpLabel.text = Localization.Get("MAX_LEVEL_REACHED");
                ExperienceSlider.value = 1;
            }
        }
        return finished;
    }

    /// <summary>
    /// Experience needed to fill a level is level*(25+3*level); for example, level 1 needs 28 and
    /// level 10 needs 550.
    /// </summary>
    public static int CalculateLevelExperience(int level){
        return level * (25 + (3 * level));
    }

    private IEnumerator AnimateSliderCoroutine(float delay)
	{
        yield return new WaitForSeconds(delay);
		int loop = 1;
        // Each frame advances 0.5% of the level requirement, so a full level takes 200 frames. The
        // loop stops when CalculateExperienceUI reports that it reached the current experience.
        while (CalculateExperienceUI(0.005f, loop))
		{
		    loop++;
		    yield return new WaitForEndOfFrame();
		}
	}

    void OnDestroy()
    {
        // Stops every sound playing in Wwise.
        AkSoundEngine.StopAll();
    }
}
