/*
 * Runs the stat-upgrade screen for the character being shown. Unspent points equal RealLevel minus
 * UpgradedLevel, and each point can go to Attack, Defense or Life. When a swipe asks for a reload,
 * OnCharacterChanged rebuilds the character from PlayerPrefs through CharacterLoader and redraws
 * the skill bars. Every call then refreshes the level label, the three upgrade buttons and the
 * points counter. OnUpgradeButtonClick spends one point, animates the bar, saves at once and
 * redraws the buttons without reloading. Awake subscribes to the swiper's event and OnDestroy
 * removes the subscription.
 */
using UnityEngine;
using System;

public class CharacterLevelUpgrader : MonoBehaviour {
    /// <summary>
    /// Cap on base plus upgraded points for each stat. A button stays enabled only while the sum is
    /// below it.
    /// </summary>
    private const int MAX_ATTACK = 15;
    private const int MAX_DEFENSE = 15;
    private const int MAX_LIFE = 15;

    public CharacterSkillController AttackBarController;
    public CharacterSkillController DefenseBarController;
    public CharacterSkillController LifeBarController;

    public GameObject AttackButton;
    public GameObject DefenseButton;
    public GameObject LifeButton;

    public GameObject AttackAvailable;
    public GameObject DefenseAvailable;
    public GameObject LifeAvailable;

    public GameObject RightArrow;
    public GameObject LeftArrow;

    public UILabel LevelLabel;
    public UILabel PointsAvailableLabel;
    public GameObject arrowPointsAvailable;

    public string UpgradeAvailableSpriteName;
    public string UpgradeUnavailableSpriteName;

    public SwiperController swipeController;
    public CharacterLoader characterLoader;

    public Character currentCharacter;

    void Awake()
    {
        // Falls back to a scene search when the reference is not set in the inspector.
        if(swipeController == null)
            swipeController = FindObjectOfType<SwiperController>();

        if (characterLoader == null)
        {
            characterLoader = FindObjectOfType<CharacterLoader>();
            Log.Warn("CharacterLoader not linked in editor");
        }

        if (swipeController != null)
        {
            swipeController.swipeEvent += OnCharacterChanged;
        }
        else
        {
            // Without a swiper nothing raises the change event, so both arrows are hidden.
            RightArrow.SetActive(false);
            LeftArrow.SetActive(false);
        }
    }

    void OnDestroy()
    {
        if (swipeController != null)
        {
            // Unsubscribing keeps the swiper from calling into this destroyed component.
            swipeController.swipeEvent -= OnCharacterChanged;
        }
    }

    public void OnCharacterChanged(bool reloadCharacter)
    {
        // When reloadCharacter is false, currentCharacter must already be set, either by an
        // earlier reload or in the inspector.
        if (reloadCharacter)
        {
            // The scene's Character is read only for its Type. It is then replaced by a copy
            // rebuilt from the prefab and the saved stats.
            currentCharacter = FindObjectOfType<Character>();

            currentCharacter = characterLoader.LoadFromPlayerPrefs(currentCharacter.Type);

            AttackBarController.InitializeSkillBar(currentCharacter.BaseAttack, currentCharacter.Attack);
            DefenseBarController.InitializeSkillBar(currentCharacter.BaseDefense, currentCharacter.Defense);
            LifeBarController.InitializeSkillBar(currentCharacter.BaseLife, currentCharacter.Life);
        }
        
        LevelLabel.text = Localization.Get("LEVEL") + " " + currentCharacter.RealLevel;

        // Points remain while UpgradedLevel is below RealLevel. For example, RealLevel 4 and
        // UpgradedLevel 1 show "x 3".
        if (currentCharacter.UpgradedLevel < currentCharacter.RealLevel)
        {
            // BaseAttack 5 with Attack 9 sums to 14, so the button stays active. One more point
            // makes 15 and disables it.
            if (currentCharacter.Attack + currentCharacter.BaseAttack < MAX_ATTACK)
            {
                AttackButton.GetComponent<UISprite>().spriteName = UpgradeAvailableSpriteName;
                AttackButton.GetComponent<Collider2D>().enabled = true;
                AttackAvailable.SetActive(true);
            }
            else
            {
                AttackButton.GetComponent<UISprite>().spriteName = UpgradeUnavailableSpriteName;
                AttackButton.GetComponent<Collider2D>().enabled = false;
                AttackAvailable.SetActive(false);
            }
            if (currentCharacter.Defense + currentCharacter.BaseDefense < MAX_DEFENSE)
            {
                DefenseButton.GetComponent<UISprite>().spriteName = UpgradeAvailableSpriteName;
                DefenseButton.GetComponent<Collider2D>().enabled = true;
                DefenseAvailable.SetActive(true);
            }
            else
            {
                DefenseButton.GetComponent<UISprite>().spriteName = UpgradeUnavailableSpriteName;
                DefenseButton.GetComponent<Collider2D>().enabled = false;
                DefenseAvailable.SetActive(false);
            }
            if (currentCharacter.Life + currentCharacter.BaseLife < MAX_LIFE)
            {
                LifeButton.GetComponent<UISprite>().spriteName = UpgradeAvailableSpriteName;
                LifeButton.GetComponent<Collider2D>().enabled = true;
                LifeAvailable.SetActive(true);
            }
            else
            {
                LifeButton.GetComponent<UISprite>().spriteName = UpgradeUnavailableSpriteName;
                LifeButton.GetComponent<Collider2D>().enabled = false;
                LifeAvailable.SetActive(false);
            }

            arrowPointsAvailable.SetActive(true);
            PointsAvailableLabel.text = "x " + (currentCharacter.RealLevel - currentCharacter.UpgradedLevel);
            
        }
        else
        {
            // With no points left, every button is disabled whatever the stat values are.
            AttackButton.GetComponent<UISprite>().spriteName = UpgradeUnavailableSpriteName;
            DefenseButton.GetComponent<UISprite>().spriteName = UpgradeUnavailableSpriteName;
            LifeButton.GetComponent<UISprite>().spriteName = UpgradeUnavailableSpriteName;
            AttackButton.GetComponent<Collider2D>().enabled = false;
            DefenseButton.GetComponent<Collider2D>().enabled = false;
            LifeButton.GetComponent<Collider2D>().enabled = false;
            AttackAvailable.SetActive(false);
            DefenseAvailable.SetActive(false);
            LifeAvailable.SetActive(false);
            
            arrowPointsAvailable.SetActive(false);
            PointsAvailableLabel.text = string.Empty;
        }
    }

    public void OnUpgradeButtonClick(UpgradeButton.ButtonTypeEnum buttonType)
    {
		// Does nothing when no points remain.
		if (currentCharacter.UpgradedLevel < currentCharacter.RealLevel)
		{
            switch (buttonType)
            {
	            case UpgradeButton.ButtonTypeEnum.Attack:
	                currentCharacter.Attack++;
	                AttackBarController.AnimateNewPoint(currentCharacter.BaseAttack, currentCharacter.Attack);
	                break;
	            case UpgradeButton.ButtonTypeEnum.Defense:
	                currentCharacter.Defense++;
	                DefenseBarController.AnimateNewPoint(currentCharacter.BaseDefense, currentCharacter.Defense);
	                break;
	            case UpgradeButton.ButtonTypeEnum.Life:
	                currentCharacter.Life++;
	                LifeBarController.AnimateNewPoint(currentCharacter.BaseLife, currentCharacter.Life);
	                break;
            }
            // Each click spends exactly one point, whichever stat receives it.
            currentCharacter.UpgradedLevel++;

            // Saved right away so the point is kept after leaving the screen. This call only sets
            // the string and does not call PlayerPrefs.Save.
            characterLoader.SaveCharacterToPlayerPrefs(currentCharacter.Type, currentCharacter);

            // Passing false skips the reload, so the in-memory character and the running bar
            // animation are kept while the buttons and counter update.
            OnCharacterChanged(false);
        }
    }
}
