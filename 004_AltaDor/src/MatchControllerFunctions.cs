/*
 * Runs one turn-based fight between the player's fighter and an opponent, from loading both
 * fighters and the background to loading the next scene. Taps on grid tiles are matched against
 * three stored movement lists; completing a list marks its counter -1, and at the end of the turn
 * those markers become an enemy damage total and an attack animation list. Defense turns compute a
 * defense value from the character's Defense stat and a bonus. Turn flow is driven by Update, the
 * turn timer callback and public methods, with subscribers told through the delegate fields.
 * EndMatch computes rewards, then waits for both a cloud save and an interstitial ad before
 * changing scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Zaltavex.Puppy2D;
using PuppyPlayerPrefs = Zaltavex.Util.PuppyPlayerPrefs;
using UnityEngine;

/// <summary>
/// Match controller functions.
/// </summary>
public class MatchControllerFunctions : MonoBehaviour
{
	// SERIALIZABLE ATTRIBUTES

	public const int MAXTOUCHS = 10;

	/// <summary>
	/// Shown by EndMatch just before it waits for the save and the ad.
	/// </summary>
	public GameObject LoadingPanel;

	public AdsController adsController;

	public MovementsGenerator movementsGenerator;

	public Variables variables;

	public GameControl gameControl;

	public Grid grid;

	/// <summary>
	/// While true, Update ignores tile taps even when touches remain.
	/// </summary>
	public bool _showOnAttacks = false;

	/// <summary>
	/// Set once the match is over so Update stops running turn logic, and its loss branch does not
	/// start EndMatch every frame.
	/// </summary>
	public bool _matchEnded = false;

	/// <summary>
	/// Guards the end of an attack turn: Update and EndTurnTimer both check it before starting
	/// WaitAndEndPlayerTurn, so only one of them ends a turn. EndPlayerTurn clears it.
	/// </summary>
	public bool _turnEnded = false;

	/// <summary>
	/// Not read by any method in this class.
	/// </summary>
	public float SURVIVALHEAL = 3f;

	/// <summary>
	/// Scales a character's Attack stat into damage. With 0.5, an Attack of 6 adds 3 to the damage
	/// total.
	/// </summary>
	public float ATTACK_LEVEL_VALUE = 0.5f;

	/// <summary>
	/// Scales a character's Life stat into starting life points. With 0.5, a Life of 40 starts the
	/// fighter at 20.
	/// </summary>
	public float LIFE_LEVEL_VALUE = 0.5f;

	/// <summary>
	/// Scales the Defense stat inside the defense formula BASE_DEFENSE_VALUE + DEFENSE_LEVEL_VALUE
	/// * Defense.
	/// </summary>
	public float DEFENSE_LEVEL_VALUE = 0.5f;

	/// <summary>
	/// Flat part of the defense value, added before the bonus multiplier is applied.
	/// </summary>
	public float BASE_DEFENSE_VALUE = 2f;

	public GameObject gameFighterPivotPlayer1;

	public GameObject gameFighterPivotPlayer2;

	public UISlider playerLifeSlider, playerDarkLifeSlider, enemyLifeSlider, enemyDarkLifeSlider;

	public UISlider playerDefenseSlider, enemyDefenseSlider;
	
	/// <summary>
	/// Attack animations for the player's current turn. CalculateAnimations appends to it,
	/// PlayPlayerAnimations plays and clears it, and StringifyPlayerAttack serialises it.
	/// </summary>
	protected IList<string> _animations = new List<string>();

	//PRIVATE ATTRIBUTES

	protected float _damagePrimary = 0f;

	/// <summary>
	/// The three damage fields hold the points of each movement type completed this turn.
	/// EndPlayerTurn fills them and zeroes them again after notifying OnEndPlayerTurn.
	/// </summary>
	protected float _damageSecondary = 0f;

	protected float _damageSpecial = 0f;

	/// <summary>
	/// Set to 1 in Start and exposed through CurrentTurn.
	/// </summary>
	protected int _currentTurn = 1;

	/// <summary>
	/// Runs from Start until EndMatch stops it.
	/// </summary>
	private Stopwatch _matchStopWatch = new Stopwatch();

	/// <summary>
	/// Reset and started when a defense or attack turn begins, and stopped when that turn ends.
	/// </summary>
	private Stopwatch _turnStopWatch = new Stopwatch();

	private Stopwatch _defenseCompleted = new Stopwatch();

	/// <summary>
	/// True while the cover panel has been played in over the board. EndMatch reads it to skip
	/// playing the cover a second time.
	/// </summary>
	private bool panelHidden = false;

	public bool Playing { get { return variables.playing; } }

	public GameObject gameFighterGOP1 { get; set; }

	public GameObject gameFighterGOP2 { get; set; }

	public int CurrentTurn { get { return _currentTurn; } }

	public int MatchId { get; set; }

	public UISprite thinkingSprite;

	public GameObject koSprite;

	public CharacterTypeToPrefab typeToPrefab;

	public CharacterLoader characterLoader;

	/// <summary>
	/// Tile position of the last tap, or -1 before the first tap of the match.
	/// </summary>
	protected int lastPositionRevealed;

	public LabelFeedback labelFeedback;

	public GameObject AttackSprite;
	public GameObject ComboSprite;
	public GameObject UltraComboSprite;

	/// <summary>
	/// Single, Combo and Perfect mean one, two or all three movement lists completed in the turn.
	/// </summary>
	protected enum ComboLabelMessage { Single, Combo, Perfect }

	public DefenseController defenseController;

	public GameObject playerLabel;
	public GameObject enemyLabel;
	public GameObject TouchesLabel;

	/// <summary>
	/// Any stands for the first movement type, in Primary, Secondary, Special order, that has a
	/// positive value in the damage dictionaries.
	/// </summary>
	public enum BlockAttackType { Primary, Secondary, Special, Any }

	private GameObject background;

	protected float expMatch = 0f;

	protected float moneyMatch = 0f;

	public TweenPosition CoverTweenEnter;
	public TweenPosition CoverTweenExit;
	public ShakeEffect shakeEffect;

	protected Character characterPlayer;
	protected Character characterEnemy;

	public TurnTimmer turnTimmer;

	/// <summary>
	/// These two flags tell EndTurnTimer whether a timer expiry ends a defense turn or an attack
	/// turn.
	/// </summary>
	private bool defenseTurn = false;
	private bool attackTurn = false;

	public delegate void OnEndPlayerTurnEvent();
	public delegate void OnEndPlayerDefenseEvent(bool success);

	public delegate void OnDefenseHitEvent(float distance);
	public delegate void OnAttackHitEvent(int type);
	public delegate void OnAttackSuccessEvent(int type);
	public delegate void OnAttackComboEvent(int type);
	public delegate void OnEnablePlayerControlEvent();

	/// <summary>
	/// Subscribers return the name of the scene to load after the match; null falls back to
	/// "EndOfMatch".
	/// </summary>
	public delegate string OnEndMatchEvent(bool win);

	public delegate void OnInitializeGemsEvent();

	public delegate void OnUnloadCharacterGemsEvent();

	public OnEndPlayerTurnEvent OnEndPlayerTurn;
	public OnEndPlayerDefenseEvent OnEndPlayerDefense;
	public OnDefenseHitEvent OnDefenseHit;
	public OnAttackHitEvent OnAttackHit;
	public OnAttackSuccessEvent OnAttackSuccess;
	public OnAttackComboEvent OnAttackCombo;
	public OnEnablePlayerControlEvent OnEnablePlayerControl;
	public OnEndMatchEvent OnEndMatch;
	public OnInitializeGemsEvent OnInitializeGems;
	public OnUnloadCharacterGemsEvent OnUnloadCharacterGems;

	public BackgroundRandomizer backgroundRandomizer;

	public WwiseSoundEvent soundStopper;

	/// <summary>
	/// Number of misses (AttackHit(-1)) in the current turn, reset in EndPlayerTurn.
	/// </summary>
	private int attacksFailed = 0;

	/// <summary>
	/// GameSaved and AdsCompleted are the two conditions EndMatch polls before loading the next
	/// scene. OnSaveEnded, OnAdsEnded or the platform checks set them.
	/// </summary>
	private bool GameSaved;

	private bool AdsCompleted;


	/// <summary>
	/// Sets up the match: hooks timer expiry to EndTurnTimer, resets turn state, loads fighters and
	/// background, fires the gem delegates and fills the touch budget.
	/// </summary>
	public void Start()
	{
        StoreVirtualizer.Initialize();    

		// Register OnTurnFinished event
		if(turnTimmer != null)
		{
			// The turn timer reports expiry through this label lerp event. Without this
			// subscription, a timeout would never end a turn.
			turnTimmer.labelLerp.onLabelLerpFinished += EndTurnTimer;
		}

		_matchStopWatch.Start();
		_matchEnded = false;
		_turnEnded = false;
		_currentTurn = 1;
		// -1 marks that no tile has been revealed yet.
		lastPositionRevealed = -1;

		LoadBattleScene();

		if(OnInitializeGems != null)
		{
			OnInitializeGems();
		}

		if(OnUnloadCharacterGems != null)
		{
			OnUnloadCharacterGems();
		}

		// Gives the first attack turn its full budget of MAXTOUCHS taps.
		gameControl.touchCounter = MAXTOUCHS;

	}

	/// <summary>
	/// Runs only while the match is live, the player is playing and the battle grid is shown. A
	/// player with no life ends the match as a loss. An exhausted tap budget ends the turn.
	/// Otherwise a released mouse button over a tile counts as one tap.
	/// </summary>
	private void Update() {
		if (!_matchEnded && variables.playing && variables.showingBattleGrid) {
			// Check if the player has tapped all the tiles
			if (gameFighterGOP1.GetComponent<PlayerFighter>().LifePoints > 0f) {
				// _turnEnded stops this branch from starting a new coroutine every frame while the
				// one-second wait runs.
				if (gameControl.touchCounter == 0 && !_turnEnded) {
					
					// Set before the coroutine starts so EndTurnTimer cannot also end this turn.
					_turnEnded = true;
									
					// Wait a little before ending turn
					StartCoroutine(WaitAndEndPlayerTurn(1f));
										
				} else if(Input.GetMouseButtonUp (0) && !_showOnAttacks && gameControl.touchCounter > 0) {
					// A raycast with a zero direction only hits colliders under the point, so the
					// tile below the cursor is picked.
					Vector3 wp = Camera.main.ScreenToWorldPoint( Input.mousePosition );
					RaycastHit2D hit = Physics2D.Raycast( wp , Vector2.zero );
				
					Tile tileTest = null;
				
					if (hit.collider != null) {	
						tileTest = hit.collider.gameObject.GetComponent<Tile>();									
					}
				
					// Tiles already pressed use no tap, and neither do taps that miss a tile. The
					// budget only drops when CheckForMovement actually runs.
					if(hit.collider != null && tileTest != null && !tileTest.Pressed) {
						CheckForMovement(hit.collider.gameObject);
						gameControl.touchCounter--;
						// Shows the remaining budget, e.g. "7/10" after three taps.
						TouchesLabel.GetComponent<UILabel>().text = gameControl.touchCounter.ToString() + "/" + MAXTOUCHS;
					}
				}
			} else {

				// Set before the coroutine starts so later frames do not start EndMatch again.
				_matchEnded = true;
				StartCoroutine(EndMatch(false, 3f));
			}
		}
	}

	#region SCENE LOADING
	
	/// <summary>
	/// Load the scene, instantiating fighter monster and populating the side menu
	/// </summary>
	private void LoadBattleScene() {

		// The order matters: the opponent must exist before LoadBackground, which reads the
		// opponent's Character in Offline mode, and the background must exist before
		// AnchorBackground.
		LoadGameFighterPlayer1();
		LoadGameFighterOponent();
		LoadBackground();

		AnchorBackground();
	}

	#region gameFighter

	/// <summary>
	/// Load the 2d fighter monster
	/// </summary>
	protected void LoadGameFighterPlayer1()
	{		
		// The character type saved under "PlayerCharacterType" picks both the prefab and the saved
		// stats.
		CharacterTypeToPrefab.CharacterType currentChar = PuppyPlayerPrefs.Deserialize<CharacterTypeToPrefab.CharacterType>("PlayerCharacterType");
		
		//Create /load Game obj
		gameFighterGOP1 = (GameObject) Instantiate(typeToPrefab.GetCharacterPrefab(currentChar));
		
		//Get the data from player prefs
		Character characterPlayerAux = characterLoader.LoadFromPlayerPrefs(currentChar);
		
		// Stats are copied from the loader's Character onto the prefab's own Character component,
		// so the fighter in the scene carries the saved values.
		characterPlayer = gameFighterGOP1.GetComponent<Character> ();
		characterPlayer.Attack = characterPlayerAux.Attack;
		characterPlayer.Defense = characterPlayerAux.Defense;
		characterPlayer.Life =	characterPlayerAux.Life;
		characterPlayer.RealLevel = characterPlayerAux.RealLevel;
		characterPlayer.Experience = characterPlayerAux.Experience;
		characterPlayer.UpgradedLevel = characterPlayerAux.UpgradedLevel;
		characterPlayer.SelectedSkin = characterPlayerAux.SelectedSkin;
		characterPlayer.unlocked = characterPlayerAux.unlocked;
		
		//Put child to the scene obj transform
		gameFighterGOP1.transform.parent = gameFighterPivotPlayer1.transform;
		
		//Bind UI sliders to the fighter
		PlayerFighter playerFighter = gameFighterGOP1.GetComponent<PlayerFighter>();
		playerFighter.lifebar = playerLifeSlider;
		playerFighter.darklifebar = playerDarkLifeSlider;
		playerFighter.defenseBar = playerDefenseSlider;
		// Starting life is Life scaled by LIFE_LEVEL_VALUE, e.g. 40 * 0.5 = 20 life points.
		playerFighter.InitializeLife(characterPlayer.Life * LIFE_LEVEL_VALUE);
		
		// Initialize the life of the monster depending on survival or offline playing mode
		if (PlayerPrefs.GetString("Mode", "Offline") == "Survival") {
			// get the last life at the last monster fight
			float survivalLife = PlayerPrefs.GetFloat("Survival_Life", playerFighter.LifePoints);
			// set the last life the the monster fighter
			playerFighter.LifePoints = survivalLife;
		}

		// set the variables to the animation transitioner
		gameFighterGOP1.GetComponent<AnimationTransitioner>().variables = variables;
		
		// Make the object appear at the gamefighter gameobject location
		gameFighterGOP1.transform.localScale = new Vector3(1,1,1);
		// Placed at the pivot's world position after parenting, so the fighter appears on the
		// pivot.
		gameFighterGOP1.transform.position = gameFighterPivotPlayer1.transform.position;
		
		// Set the skin
		gameFighterGOP1.GetComponent<SkinManager>().UpdateSkin(-1);

		// The name label comes from the character data for the type, not from the prefab.
		playerLabel.GetComponent<UILabel>().text = typeToPrefab.GetCharsFromType(currentChar).name;
	}
	
	/// <summary>
	/// Load the 2d fighter opponent.
	/// </summary>
	protected void LoadGameFighterOponent() {
		
		// Get the opponent character preferences
		CharacterTypeToPrefab.CharacterType currentCharOp = PuppyPlayerPrefs.Deserialize<CharacterTypeToPrefab.CharacterType>("EnemyCharacterType");
				
		//Create /load Game obj
		gameFighterGOP2 = (GameObject) Instantiate(typeToPrefab.GetCharacterPrefab(currentCharOp));
		
		// Stats are copied from LoadEnemyFromPlayerPrefs, so the opponent uses its own saved
		// record rather than the player's.
		characterEnemy = gameFighterGOP2.GetComponent<Character> ();

		Character characterEnemyAux = characterLoader.LoadEnemyFromPlayerPrefs(currentCharOp);

		characterEnemy = gameFighterGOP2.GetComponent<Character> ();
		characterEnemy.Attack = characterEnemyAux.Attack;
		characterEnemy.Defense = characterEnemyAux.Defense;
		characterEnemy.Life = characterEnemyAux.Life;
		characterEnemy.RealLevel = characterEnemyAux.RealLevel;
		characterEnemy.Experience = characterEnemyAux.Experience;
		characterEnemy.UpgradedLevel = characterEnemyAux.UpgradedLevel;
		characterEnemy.SelectedSkin = characterEnemyAux.SelectedSkin;
		
		//Put child to the scene obj transform
		gameFighterGOP2.transform.parent = gameFighterPivotPlayer2.transform;
		
		// Bind the UI sliders to the fighter
		PlayerFighter playerFighter = gameFighterGOP2.GetComponent<PlayerFighter>();
		playerFighter.lifebar = enemyLifeSlider;
		playerFighter.darklifebar = enemyDarkLifeSlider;
		playerFighter.defenseBar = enemyDefenseSlider;
		// The opponent's life uses the same LIFE_LEVEL_VALUE scaling but has no Survival override.
		playerFighter.InitializeLife(characterEnemy.Life * LIFE_LEVEL_VALUE);

		// set the variables to the animation transitioner
		gameFighterGOP2.GetComponent<AnimationTransitioner>().variables = variables;

		// Make the object appear the gamefighter gameobject location
		gameFighterGOP2.transform.position = gameFighterPivotPlayer2.transform.position;

		// correct the size of the bonus character
		if (currentCharOp == CharacterTypeToPrefab.CharacterType.Bonus) {
			// The Bonus opponent is also moved to a local z of -5. Scale is 1 in both branches.
			gameFighterGOP2.transform.localScale = new Vector3(1,1,1);
			gameFighterGOP2.transform.localPosition = new Vector3(gameFighterGOP2.transform.localPosition.x, gameFighterGOP2.transform.localPosition.y, -5);
		} else {
			gameFighterGOP2.transform.localScale = new Vector3(1,1,1);
		}

		// Set the skin
		gameFighterGOP2.GetComponent<SkinManager>().UpdateSkin(-1);

		// Set the enemy name on the label
		enemyLabel.GetComponent<UILabel>().text = typeToPrefab.GetCharsFromType(currentCharOp).name;
	}
	#endregion

	#region background
	
	/// <summary>
	/// Load the background.
	/// </summary>
	private void LoadBackground() {
		// Offline mode uses the background set on the opponent's Character. Every other mode takes
		// one from backgroundRandomizer.
		if(PlayerPrefs.GetString("Mode", "Offline") == "Offline") {
			background = (GameObject) Instantiate(gameFighterGOP2.GetComponent<Character>().background);
		} else {
			background = (GameObject) Instantiate(backgroundRandomizer.GetRandomBackground());
		}
		
		// Parented next to the opponent pivot, and matched to its parent's position and scale.
		background.transform.parent = gameFighterPivotPlayer2.transform.parent;
		background.transform.localPosition = background.transform.parent.position;
		background.transform.localScale = background.transform.parent.localScale;
	}

	/// <summary>
	/// Anchors the background.
	/// </summary>
	private void AnchorBackground() {
		// Anchors the background widget with zero offsets to its parent so it follows the parent's
		// bounds.
		UIWidget widget = background.GetComponent<UIWidget>();
		widget.SetAnchor(widget.gameObject.transform.parent.gameObject, 0, 0, 0, 0);
	}
	#endregion
	#endregion

	/// <summary>
	/// Evaluates the turn order and enable or disable movement.
	/// </summary>
	public void EvaluateTurnOrder() {
		// "First" gives the player the attack turn with a full tap budget. Any other stored value,
		// including an empty one, starts with a defense turn in which taps are ignored because
		// playing is false.
		if(PlayerPrefs.GetString("TurnOrder").Equals("First")) {

			TouchesLabel.GetComponent<UILabel>().text = MAXTOUCHS + "/" + MAXTOUCHS;

			variables.playing = true;

			if(turnTimmer != null)
			{
				turnTimmer.StartTurnTimmer(2f, 30f);
			}

			CoverTweenExit.ResetToBeginning();
			CoverTweenExit.PlayForward();
			panelHidden = false;

			attackTurn = true;
						
		} else {

			// With playing false, Update ignores the grid while the defense controller is active.
			variables.playing = false;
			defenseTurn = true;

			CoverTweenExit.ResetToBeginning();
			CoverTweenExit.PlayForward();
			panelHidden = false;

			// The touches label shows the localised "DEF" text during defense instead of a tap
			// count.
			TouchesLabel.GetComponent<UILabel>().text = Localization.Localize("DEF");
			defenseController.gameObject.SetActive(true);

			_turnStopWatch.Reset();
			_turnStopWatch.Start();

			if(turnTimmer != null)
			{
				turnTimmer.StartTurnTimmer(0f, 6f);
			}
		}
	}

	/// <summary>
	/// Ends a defense turn: covers the board, stops the timer and clears its label. On success it
	/// sets the player's defense value; a failure leaves the value as DefenseHit last set it.
	/// Subscribers are told the outcome.
	/// </summary>
	public void DefenseEnded(bool success)
	{
		// Read first, before any other step of the method.
		float totalDefenseBonus = defenseController.TotalDefenseBonus;

		CoverTweenEnter.ResetToBeginning();
		CoverTweenEnter.PlayForward();
		panelHidden = true;
		defenseTurn = false;
		
		_turnStopWatch.Stop();

		if(turnTimmer != null)
		{
			turnTimmer.StopTurnTummer();
			turnTimmer.labelLerp.label.text = string.Empty;
		}
		
		if(success)
		{
			EventSystem.RegisterEvent ("DefenseCompletedCount");

			// Defense value = (BASE_DEFENSE_VALUE + DEFENSE_LEVEL_VALUE * Defense) * bonus. For
			// example, Defense 6 gives 2 + 3 = 5, and a bonus of 1.5 makes 7.5.
			float defenseValue = BASE_DEFENSE_VALUE + DEFENSE_LEVEL_VALUE * gameFighterGOP1.GetComponent<Character>().Defense;
			defenseValue *= totalDefenseBonus;
			gameFighterGOP1.GetComponent<PlayerFighter>().DefenseValue = defenseValue;
		}
		else
		{
			EventSystem.RegisterEvent ("DefenseFailedCount");
		}
		
		if(OnEndPlayerDefense!= null)
		{
			OnEndPlayerDefense(success);
		}
	}

	/// <summary>
	/// Each defense hit adds 1 to the turn timer and recomputes the defense value from the base
	/// formula times this hit's bonus.
	/// </summary>
	public void DefenseHit(float defenseBonus){
					
		turnTimmer.AddTime(1);
		EventSystem.RegisterEvent ("DefenseHits");

		float defenseValue = BASE_DEFENSE_VALUE + DEFENSE_LEVEL_VALUE * gameFighterGOP1.GetComponent<Character>().Defense;

		// A bonus of zero or less keeps the previous DefenseValue instead of setting it to zero.
		if(defenseBonus > 0)
		{
			gameFighterGOP1.GetComponent<PlayerFighter>().DefenseValue = defenseValue * defenseBonus;
		}

		Log.Debug("actual Defense: " + gameFighterGOP1.GetComponent<PlayerFighter>().DefenseValue.ToString());
		Log.Debug("bonus: " + defenseBonus.ToString());

		if(OnDefenseHit != null)
		{
			// Subscribers get the resulting DefenseValue, not the bonus passed in.
			OnDefenseHit(gameFighterGOP1.GetComponent<PlayerFighter>().DefenseValue);
		}
	}

	/// <summary>
	/// Call this if the player attacks
	/// </summary>
	public void AttackHit(int type)
	{
		// Type -1 is a miss. It counts toward attacksFailed, which EndPlayerTurn compares with
		// MAXTOUCHS.
		if(type != -1)
		{
			// Event names follow the type, e.g. "Attack2Tiles".
			EventSystem.RegisterEvent ("Attack" + type.ToString() + "Tiles");
		}
		else
		{
			EventSystem.RegisterEvent ("FailedTiles");
			attacksFailed++;
		}

		if(OnAttackHit != null)
		{
			OnAttackHit(type);
		}
	}

	/// <summary>
	/// Call this if the player successfully attack
	/// 
	/// </summary>
	/// <param name="type">Type.</param>
	public void AttackSuccess(int type)
	{
		// Called once per completed movement list, registering e.g. "Attack3Counter".
		EventSystem.RegisterEvent ("Attack" + type.ToString() + "Counter");

		if(OnAttackSuccess != null)
		{
			OnAttackSuccess(type);
		}
	}

	/// <summary>
	/// Type 1 records a double combo and type 2 a triple combo. Any other type is only forwarded to
	/// OnAttackCombo.
	/// </summary>
	public void AttackCombo(int type)
	{
		if(type == 1)
		{
			EventSystem.RegisterEvent("DoubleComboCounter");
		}
		else if(type == 2)
		{
			EventSystem.RegisterEvent("TripleComboCounter");
		}

		if(OnAttackCombo != null)
		{
			OnAttackCombo(type);
		}
	}

	/// <summary>
	/// Analyzes the movement according to the fighter state.
	/// </summary>
	/// <param name="gObject">G object.</param>
	private void CheckForMovement(GameObject gObject) {
		// Classifies one tapped tile by its position in the three movement lists, counts the hit,
		// starts the flip animation and then checks for completed lists.
		string tileAnim;
		Tile tileObj = gObject.GetComponent<Tile>();

		// The movement lists are read again from PuppyPlayerPrefs on every tap, so the stored
		// lists decide the match.
		variables.movementPrimary   = PuppyPlayerPrefs.Deserialize<IList<int>>("p1_movementPrimary");
		variables.movementSecondary = PuppyPlayerPrefs.Deserialize<IList<int>>("p1_movementSecondary");
		variables.movementSpecial   = PuppyPlayerPrefs.Deserialize<IList<int>>("p1_movementSpecial");

		/*-------------------------------*/

		int position = gObject.GetComponent<Tile>().Position;
		lastPositionRevealed = position;

		// Lists are checked Primary, then Secondary, then Special. A position in more than one
		// list only counts for the first.
		if (variables.movementPrimary.Contains(position)) {
			tileAnim = "Icono_Primary";

			variables.counterPrimary++;

			AttackHit(1);
		} else if (variables.movementSecondary.Contains(position)) {
			tileAnim = "Icono_Secondary";

			variables.counterSecondary++;

			AttackHit(2);
		} else if (variables.movementSpecial.Contains(position)) {
			tileAnim = "Icono_Special";

			variables.counterSpecial++;

			AttackHit(3);
		} else {
			tileAnim = "Icono_Error";

			AttackHit(-1);
		}

		// The flip runs as a coroutine, so CheckCounters below runs at once rather than after the
		// animation.
		StartCoroutine(tileObj.FlipTile(variables, tileAnim));

		CheckCounters(tileObj);
	}

	/// <summary>
	/// A counter equal to its points target means that list has just been completed. It is set to
	/// -1 so it does not match again, and the -1 markers are later read by CalculateEnemyDamage and
	/// CalculateAnimations.
	/// </summary>
	protected void CheckCounters(Tile tile) {
		bool foundACombo = false;
		
		if (variables.counterPrimary == variables.pointsPrimary) {
			FlashCombo(variables.movementPrimary);
			AttackSuccess(1);			
			variables.counterPrimary = -1;
			foundACombo = true;
		}
		
		if (variables.counterSecondary == variables.pointsSecondary) {
			FlashCombo(variables.movementSecondary);
			AttackSuccess(2);
			variables.counterSecondary = -1;
			foundACombo = true;
		}
		
		if (variables.counterSpecial == variables.pointsSpecial) {
			FlashCombo(variables.movementSpecial);
			AttackSuccess(3);			
			variables.counterSpecial = -1;
			foundACombo = true;
		}
		
		// activeCombos counts every list completed so far this turn, not only the one just
		// finished. For example, Primary done earlier and Secondary done now gives 2, which shows
		// Combo.
		if (foundACombo) {
			int activeCombos = 0;

			if (variables.counterSecondary == -1) {
				activeCombos += 1;				
			}
			
			if (variables.counterPrimary == -1) {
				activeCombos += 1;
			}
			
			if (variables.counterSpecial == -1) {
				activeCombos += 1;
			}

			if (activeCombos > 0) {
				if (activeCombos == 3) {
					ShowNumberOfCombo(ComboLabelMessage.Perfect);
				} else if (activeCombos == 2) {
					
					ShowNumberOfCombo(ComboLabelMessage.Combo);
				} else {
					ShowNumberOfCombo(ComboLabelMessage.Single);
				}
			}
		}
	}

	/// <summary>
	/// Combo and Perfect show their sprite and record a double or triple combo through AttackCombo.
	/// Single only shows the attack sprite.
	/// </summary>
	protected void ShowNumberOfCombo(ComboLabelMessage message) {
		string aux = string.Empty;

		if (message == ComboLabelMessage.Combo) {
				ComboSprite.SetActive(true);

				AttackCombo(1);
		}
		else if (message == ComboLabelMessage.Perfect) {
				UltraComboSprite.SetActive(true);

				AttackCombo(2);
		} else {
			AttackSprite.SetActive(true);
		}
	}

	/**
	 * Launches the coroutine FlashCombo for each tile of the movement.
	 */
	protected void FlashCombo(IList<int> movement) {
		// Flashes every tile of the completed movement, one coroutine per tile.
		foreach (int m in movement) {
			StartCoroutine(grid.FlashCombo(m));
		}

		// The sound plays when "SoundDisabled" is 0, which is also the value when the key was
		// never saved.
		if (PlayerPrefs.GetInt ("SoundDisabled", 0) == 0) {
			AkSoundEngine.PostEvent("Play_Interface_Attack3", gameObject);
		}
	}

	/// <summary>
	/// Called when the turn timer runs out. Defense takes priority and fails the defense. An attack
	/// turn is ended right away unless Update has already started ending it.
	/// </summary>
	private void EndTurnTimer()
	{
		if(defenseTurn)
		{
			DefenseEnded(false);
		}

		else if(attackTurn && !_turnEnded)
		{
			_turnEnded = true;
			StartCoroutine(WaitAndEndPlayerTurn(0f));
		}
	}

	#region ATTACK_TURN

	/// <summary>
	/// Wait and then end the player.
	/// </summary>
	protected IEnumerator WaitAndEndPlayerTurn(float delay = 0f)
	{		
		// Stops the turn clock and the timer first. attackTurn is cleared before the waits, so a
		// timer expiry during the wait is no longer treated as an attack turn.
		_turnStopWatch.Stop();
		
		// Track amount of turns played
		EventSystem.RegisterEvent ("TurnsPlayed");

		if(turnTimmer != null)
		{
			turnTimmer.StopTurnTummer();
		}

		attackTurn = false;

		// Small delay before switching
		if(delay > 0f) yield return new WaitForSeconds(delay);

		// The cover plays in over the board, and after one more second EndPlayerTurn settles the
		// turn.
		CoverTweenEnter.ResetToBeginning();
		CoverTweenEnter.PlayForward();
		panelHidden = true;

		yield return new WaitForSeconds(1f);

		EndPlayerTurn();
	}

	/// <summary>
	/// Starts a defense turn only if a defense controller exists and the opponent still has life.
	/// The grid is removed and taps stay unused until the next attack turn.
	/// </summary>
	public void ActivateDefense()
	{
		if(defenseController != null && gameFighterGOP2.GetComponent<PlayerFighter>().LifePoints > 0)
		{
			grid.RemoveGrid();
			defenseTurn = true;				
			CoverTweenExit.ResetToBeginning();
			CoverTweenExit.PlayForward();
			panelHidden = false;
			TouchesLabel.GetComponent<UILabel>().text = Localization.Localize("DEF");
			defenseController.gameObject.SetActive(true);
			
			_turnStopWatch.Reset();
			_turnStopWatch.Start();
			if(turnTimmer != null)
			{
				turnTimmer.StartTurnTimmer(0f, 6f);
			}
		}
	}
	
	/// <summary>
	/// Settles an attack turn: refills the tap budget, computes damage and animations from this
	/// turn's -1 markers, checks the miss achievement and notifies subscribers.
	/// </summary>
	private void EndPlayerTurn() {
		gameControl.touchCounter = MAXTOUCHS;
		
		// Must run before RestartGrid resets the counters, because it reads the -1 markers of
		// completed lists.
		CalculateEnemyDamage(gameFighterGOP2);
		
		CalculateAnimations();
		
		// The achievement needs every one of the MAXTOUCHS taps to be a miss.
		if(attacksFailed >= MAXTOUCHS)
		{
			AltaDor.Platform.Platform.IncrementAchievement(AltaDor.Platform.Achievements.FailAllOneTurn);
		}

		attacksFailed= 0;

		// Invoke event OnEndPlayerTurn if it's subscribed
		if(OnEndPlayerTurn != null)
		{
			OnEndPlayerTurn();
		}

		_turnEnded = false;
		variables.playing = false;
		
		// The damage fields are zeroed only after OnEndPlayerTurn, so subscribers such as one
		// calling StringifyPlayerAttack still see this turn's values.
		_damagePrimary = 0f;
		_damageSecondary = 0f;
		_damageSpecial = 0f;		
	}	

	/// <summary>
	/// Calculates the animations.
	/// </summary>
	protected void CalculateAnimations() {
		// Each completed list adds its single attack animation. Two or three are then replaced by
		// one combo animation, so the list ends with at most one entry when two or more lists were
		// completed.
		if (variables.counterPrimary == -1) {
			_animations.Add("attack1");
			Log.Debug("Adding animation: attack1");
		}
		
		if (variables.counterSecondary == -1) {
			_animations.Add("attack2");
			Log.Debug("Adding animation: attack2");
		}
		
		if (variables.counterSpecial == -1) {
			_animations.Add("attack3");
			Log.Debug("Adding animation: attack3");
		}

		if (_animations.Count == 3) {
			_animations.Clear();
			_animations.Add("attack_combo3");
			Log.Debug("Adding animation: attack_combo3");

			AltaDor.Platform.Platform.IncrementAchievement(AltaDor.Platform.Achievements.PerfectOneTurn);
		} else if (_animations.Count == 2) {
			_animations.Clear();
			_animations.Add("attack_combo2");
			Log.Debug("Adding animation: attack_combo2");
		}
	}

	#endregion

	#region DAMAGE_CALCULATION

	/// <summary>
	/// Calculates the player damage Caused by the enemy action
	/// </summary>
	public void CalculatePlayerDamage(PuppySharedData.Action enemyAction) 
	{
		bool hasZero = false;
		float totalDamageCaused = 0f;

		bool hasAnyType = false;

		// Starts at -1 so the first positive type adds nothing. One, two or three types give 0, 1
		// or 2 extra points.
		float freePointsUsed = -1;		

		// Valores de daño en tiles (por tipo)
		IDictionary<BlockAttackType, float> valuesOfBlocks = new Dictionary<BlockAttackType, float>();
		
		if(enemyAction.DamagePrimary > 0) {
			freePointsUsed ++;					
			totalDamageCaused += enemyAction.DamagePrimary;
			hasAnyType = true;
			valuesOfBlocks.Add (BlockAttackType.Primary, enemyAction.DamagePrimary); // Primary
			valuesOfBlocks.Add (BlockAttackType.Any, enemyAction.DamagePrimary);
		}

		if(enemyAction.DamageSecondary > 0) {
			freePointsUsed ++;					
			totalDamageCaused += enemyAction.DamageSecondary;
			hasAnyType = true;
			valuesOfBlocks.Add (BlockAttackType.Secondary, enemyAction.DamageSecondary); // Secondary
			
			// Dictionary.Add throws on a duplicate key, so Any is only added when no earlier type
			// has set it.
			if (!valuesOfBlocks.ContainsKey(BlockAttackType.Any)) {
				valuesOfBlocks.Add (BlockAttackType.Any, enemyAction.DamageSecondary);
			}
		}

		if(enemyAction.DamageSpecial > 0) {
			freePointsUsed ++;					
			totalDamageCaused += enemyAction.DamageSpecial;
			hasAnyType = true;
			valuesOfBlocks.Add (BlockAttackType.Special, enemyAction.DamageSpecial); // Special
			
			if (!valuesOfBlocks.ContainsKey(BlockAttackType.Any)) {
				valuesOfBlocks.Add (BlockAttackType.Any, enemyAction.DamageSpecial);
			}
		}
		
		if (freePointsUsed < 0)
			freePointsUsed = 0;		

		// For example, Primary 4, Secondary 3, Special 0 and enemy Attack 6 give 7 + 1 + 3 = 11.
		totalDamageCaused += freePointsUsed;

		totalDamageCaused += characterEnemy.Attack * ATTACK_LEVEL_VALUE;
		
		// The total is clamped so it never goes below zero.
		if (totalDamageCaused < 0) 
			totalDamageCaused = 0;
		
		variables.totalDamage = totalDamageCaused;
		
		float life = gameFighterGOP1.GetComponent<PlayerFighter>().LifePoints;
	}

	/// <summary>
	/// Calculates the enemy damage
	/// </summary>
	/// <param name="currentEnemyFighter">Current enemy fighter prefab.</param>
	protected void CalculateEnemyDamage(GameObject currentEnemyFighter) 
	{
		bool hasZero = false;
		float totalDamageCaused = 0f;
		
		bool hasAnyType = false;

		float freePointsUsed = -1;		

		// Valores de daño en tiles (por tipo)
		IDictionary<BlockAttackType, float> valuesOfBlocks = new Dictionary<BlockAttackType, float>();
		
		// A counter of -1 is the marker CheckCounters sets when a list is completed during the
		// turn.
		if(variables.counterPrimary == -1) {
			freePointsUsed ++;
			
			_damagePrimary = variables.pointsPrimary;
			totalDamageCaused += variables.pointsPrimary;
			hasAnyType = true;

			valuesOfBlocks.Add (BlockAttackType.Primary, variables.pointsPrimary); // Primary
			valuesOfBlocks.Add (BlockAttackType.Any, variables.pointsPrimary);
		}
		

		if(variables.counterSecondary == -1) {
			freePointsUsed ++;

			_damageSecondary = variables.pointsSecondary;
			totalDamageCaused += variables.pointsSecondary;
			hasAnyType = true;

			valuesOfBlocks.Add (BlockAttackType.Secondary, variables.pointsSecondary); // Secondary
			
			if (!valuesOfBlocks.ContainsKey(BlockAttackType.Any)) {
				valuesOfBlocks.Add (BlockAttackType.Any, variables.pointsSecondary);
			}
		}
		
		if(variables.counterSpecial == -1) {
			freePointsUsed ++;

			_damageSpecial = variables.pointsSpecial;
			totalDamageCaused += variables.pointsSpecial;
			hasAnyType = true;
			valuesOfBlocks.Add (BlockAttackType.Special, variables.pointsSpecial); // Special
			
			if (!valuesOfBlocks.ContainsKey(BlockAttackType.Any)) {
				valuesOfBlocks.Add (BlockAttackType.Any, variables.pointsSpecial);
			}
		}
		
		if (freePointsUsed < 0)
			freePointsUsed = 0;		

		// For example, Primary (3) and Special (5) completed with player Attack 4 give 8 + 1 + 2 =
		// 11.
		totalDamageCaused += freePointsUsed;
		totalDamageCaused += characterPlayer.Attack * ATTACK_LEVEL_VALUE;
		
		if (totalDamageCaused < 0) 
			totalDamageCaused = 0;
		
		variables.totalDamage = totalDamageCaused;
		
		float life = gameFighterGOP2.GetComponent<PlayerFighter>().LifePoints;
	}

	/// <summary>
	/// Returns true when the fighter's life points are zero or below.
	/// </summary>
	protected bool CheckDeath(GameObject currentEnemyFighter) {		
		if (currentEnemyFighter.GetComponent<PlayerFighter>().LifePoints <= 0f) {
			return true;
		} else {
			return false;
		}
	}	

	/// <summary>
	/// Restarts the grid for a new round.
	/// </summary>
	protected void RestartGrid() {
		Log.Debug("restarting grid");
		grid.RemoveGrid();

		movementsGenerator.RestartAvailableIndex();
		RestartMovements();
		grid.PrintBattleGrid();

		// The lists are reassigned after RestartMovements cleared the previous ones, so taps are
		// matched against freshly loaded data.
		variables.movementPrimary   = PuppyPlayerPrefs.Deserialize<IList<int>>("p1_movementPrimary");
		variables.movementSecondary = PuppyPlayerPrefs.Deserialize<IList<int>>("p1_movementSecondary");
		variables.movementSpecial   = PuppyPlayerPrefs.Deserialize<IList<int>>("p1_movementSpecial");

		movementsGenerator.UpdatePacks();
		movementsGenerator.RestartIndexAndMovements();
		movementsGenerator.RecolocateGridCombos();
	}

	/// <summary>
	/// Restarts the movements and groud tiles.
	/// </summary>
	protected void RestartMovements() {
		variables.counterPrimary = 0;
		variables.counterSecondary = 0;
		variables.counterSpecial = 0;

		variables.movementPrimary.Clear();
		variables.movementSecondary.Clear();
		variables.movementSpecial.Clear();
	}

	#endregion

	#region PLAYER_TURN

	/// <summary>
	/// Enables the player control.
	/// </summary>
	public void EnablePlayerControl() {

		_turnStopWatch.Reset();
		_turnStopWatch.Start();

		if(turnTimmer != null)
		{
			turnTimmer.StartTurnTimmer(0f,30f);
		}

		if (gameFighterGOP1.GetComponent<PlayerFighter>().LifePoints > 0f)
		{
			StartCoroutine(EnablePlayerControlCorutine());
		}
		else
		{
			StartCoroutine(EndMatch(false, 3f));
		}
	}

	/// <summary>
	/// Waits for the cover animations to settle, then shows a fresh grid. If the player died during
	/// the waits, nothing further happens.
	/// </summary>
	private IEnumerator EnablePlayerControlCorutine()
	{
		if(CoverTweenExit.enabled)
		{
			// Delay if cover tween animation is PlayingForward
			yield return new WaitForSeconds(2f);
		}

		// Plays the cover in first if it is more than 2 units above its target height, i.e. not
		// yet in place.
		if(CoverTweenEnter.transform.localPosition.y - CoverTweenEnter.to.y > 2f)
		{
			CoverTweenEnter.ResetToBeginning();
			CoverTweenEnter.PlayForward();
			panelHidden = true;
			yield return new WaitForSeconds(2f);
		}

		// There is always at least two seconds of delay before the board is revealed.
		yield return new WaitForSeconds(2f);

		if (gameFighterGOP1.GetComponent<PlayerFighter>().LifePoints > 0f)
		{
			CoverTweenExit.ResetToBeginning();
			CoverTweenExit.PlayForward();
			panelHidden = false;

			variables.playing = true;
			// The grid is rebuilt here, after EndPlayerTurn has already read this turn's counters.
			RestartGrid();
			grid.EnlightenGrid();
			TouchesLabel.GetComponent<UILabel>().text = gameControl.touchCounter.ToString() + "/" + MAXTOUCHS;

			if(defenseController != null)
			{
				defenseController.gameObject.SetActive(false);
				// The defense value is reset when control returns, so a defense value does not
				// carry into the attack turn.
				gameFighterGOP1.GetComponent<PlayerFighter>().DefenseValue = 0f;
			}
			
			attackTurn = true;

			if(OnEnablePlayerControl != null)
			{
				OnEnablePlayerControl();
			}
		}
	}

	#endregion

	#region ANIMATE

	/// <summary>
	/// Passes the _animations field itself, so the clear in PlayAnimations empties the player's
	/// list for the next turn.
	/// </summary>
	public void PlayPlayerAnimations(Action onComplete = null) {
		PlayAnimations(_animations, gameFighterGOP1, gameFighterGOP2, onComplete);
	}

	public void PlayEnemyAnimations(IList<string> animations, Action onComplete = null) {
		PlayAnimations(animations, gameFighterGOP2, gameFighterGOP1, onComplete);
	}

	/// <summary>
	/// Plays the attacker's animations through PlayWithOptions. In its fourth callback, if any
	/// animations were queued, the attacker plays "win" when the other fighter is dead, or "idle"
	/// when the attacker is still alive. The list is then cleared. onComplete runs even when the
	/// list was empty.
	/// </summary>
	private void PlayAnimations(IList<string> animations, GameObject currentPlayerFighter, GameObject currentEnemyFighter, Action onComplete = null) {
		StartCoroutine(
            currentPlayerFighter.GetComponent<Animator>().PlayWithOptions(
				animations,
				() => {
				},
				() => {
				},
				() => {
				},
				() => {
					if (animations.Count > 0) {
						if (CheckDeath(currentEnemyFighter)) {
							StartCoroutine(currentPlayerFighter.GetComponent<Animator>().PlayWithOptions("win", () => {
							}));
						} else if (!CheckDeath(currentPlayerFighter)) {
							currentPlayerFighter.GetComponent<Animator>().Play("idle");
						}
						animations.Clear();
					}

					if (onComplete != null) {
						onComplete();
					}
				}
				)
			);
	}

	#endregion
	
	/// <summary>
	/// Fires OnUnloadCharacterGems when it has subscribers, as Start does.
	/// </summary>
	private void UnloadCharacterGems()
	{
		if(OnUnloadCharacterGems != null)
		{
			OnUnloadCharacterGems();
		}
	}

	#region EndGame feedback calculations

	// Record the match statistics in playerprefs
	public IEnumerator EndMatch(bool win, float delay = 3f) {

		Log.Debug("Ending Match!");

		// Rewards are computed and saved to PlayerPrefs before the cloud save below, so the upload
		// includes them.
		CalculateRewards(win);

		// With no initialised platform or no logged-in user there is nothing to upload, so the
		// save counts as done. Otherwise OnSaveEnded sets the flag when the platform reports the
		// write.
		if(!AltaDor.Platform.Platform.IsPlatformInitialized() || !AltaDor.Platform.Platform.MainUser.UserIsLogged())
		{
			GameSaved = true;
		}
		else
		{
			AltaDor.Platform.Platform.OnSaveDataWritten += OnSaveEnded;
			SaveGameFunctions.SavePlayerPrefsToCloud();
		}

		// The cover is only played when it is not already over the board.
		if(!panelHidden)
		{
			CoverTweenEnter.ResetToBeginning();
			CoverTweenEnter.PlayForward();
		}

		if(koSprite != null)
		{
			if(win)
			{
				// The KO sprite is attached to the fighter that lost, and only shown if that
				// fighter's life is actually zero or below.
				koSprite.gameObject.transform.parent = gameFighterGOP2.transform;
				
				koSprite.gameObject.transform.localPosition = new Vector3(-1,2,0);

				if(gameFighterGOP2.GetComponent<PlayerFighter>().LifePoints <= 0)
				{
					koSprite.gameObject.SetActive(true);
				}
			}
			else
			{
				koSprite.gameObject.transform.parent = gameFighterGOP1.transform;

				koSprite.gameObject.transform.localPosition = new Vector3(-1,2,0);
				
				if(gameFighterGOP1.GetComponent<PlayerFighter>().LifePoints <= 0)
				{
					koSprite.gameObject.SetActive(true);
				}
			}
		}

		// Waits for the cover tween to finish, then for the caller's delay, before asking
		// subscribers for the next scene.
		yield return new WaitForSeconds(CoverTweenEnter.delay+CoverTweenEnter.duration);
		
		if(defenseController != null)
		{
			defenseController.gameObject.SetActive(false);
		}

		_matchStopWatch.Stop();

		yield return new WaitForSeconds(delay);

		string nextScene = null;
		
		if(OnEndMatch != null)
		{
			nextScene = OnEndMatch(win);
		}

		LoadingPanel.SetActive(true);
		
		// Stop sounds before match end
		soundStopper.StopAllSounds();

		// Subscribes before showing the ad so OnAdsEnded can set AdsCompleted.
		adsController.OnInstertitialEnded += OnAdsEnded;

		adsController.ShowInterstitial();

		if(!AltaDor.Platform.Platform.IsPlatformInitialized())
		{
			GameSaved = true;
		}
		
		// Polls every 0.2 seconds. The scene only changes once both the save and the ad have
		// reported completion.
		while(!GameSaved || !AdsCompleted)
		{
			Log.Debug("Game Saved? " + GameSaved.ToString() + ". Ads Ended? " + AdsCompleted.ToString());

			yield return new WaitForSeconds(0.2f);
		}

		if(nextScene == null)
		{
			nextScene = "EndOfMatch";
		}

		Log.Debug("Game saved and ads completed. Loading next scene: " + nextScene);
		Application.LoadLevel(nextScene);
	}

	/// <summary>
	/// Marks the save done and unsubscribes so the handler runs only once. The success argument is
	/// not checked.
	/// </summary>
	public void OnSaveEnded(string filename, bool success)
	{
		GameSaved = true;
		AltaDor.Platform.Platform.OnSaveDataWritten -= OnSaveEnded;

		Log.Debug("Game Saved");
	}

	/// <summary>
	/// Marks the ad done and unsubscribes so the handler runs only once.
	/// </summary>
	public void OnAdsEnded()
	{
		AdsCompleted = true;
		adsController.OnInstertitialEnded -= OnAdsEnded;

		Log.Debug("Ads Completed");
	}

	/// <summary>
	/// Updates saved progress after a match: menu-continue flag, statistics, teeth and unlocks on a
	/// win, then experience and at most one level-up, and finally saves the player's character.
	/// </summary>
	public void CalculateRewards(bool win) {
		int exp = 0;

		if (win) {
			// Online wins set "ContinueFromMenu" to 0. Any other mode sets it to 1, unless the
			// Moolk branch below resets it to 0.
			if(PlayerPrefs.GetString("Mode", "Offline") != "Online")
			{
				PlayerPrefs.SetInt("ContinueFromMenu", 1);
			}
			else
			{
				PlayerPrefs.SetInt("ContinueFromMenu", 0);
			}

			EventSystem.RegisterEvent("TotalWins");
			EventSystem.RegisterEvent ("MatchesWonAgainst" + PuppyPlayerPrefs.Deserialize<CharacterTypeToPrefab.CharacterType>("EnemyCharacterType").ToString());
		
			if (PlayerPrefs.GetString("Mode", "Offline") == "Offline"){
				
				// Enum.Parse throws if the stored difficulty string is not a DifficultyType name.
				MatchControllerOffline.DifficultyType difficulty = 
					(MatchControllerOffline.DifficultyType) 
						System.Enum.Parse(
							typeof(MatchControllerOffline.DifficultyType), 
							PlayerPrefs.GetString("Difficulty", "Normal")
					); 
				
				switch (difficulty) {
					case MatchControllerOffline.DifficultyType.Normal: exp = 20; break;
					case MatchControllerOffline.DifficultyType.IronFist: exp = 30; break;
					case MatchControllerOffline.DifficultyType.OhMyTeeth: exp = 40; break;
				}

			} else
			
				exp = 30;
			
			// Level difference adds 3 per level. For example, Normal with an enemy at 8 and the
			// player at 5 gives 20 + 9 = 29; an enemy below the player subtracts.
			exp += (characterEnemy.RealLevel - characterPlayer.RealLevel) * 3;

			int teethQuantity = StoreVirtualizer.getTeeth();
			// The integer overload of Random.Range excludes its maximum, so the gain is 27 to 34.
			int gainedTeeth = UnityEngine.Random.Range(27,35);
			StoreVirtualizer.setTeeth(teethQuantity + gainedTeeth);
			PlayerPrefs.SetInt("TeethGained", gainedTeeth);

			// Defeating the final boss unlocks the character linked to the player's fighter
			if (gameFighterGOP2.GetComponent<Character>().Type == CharacterTypeToPrefab.CharacterType.Moolk) {
				PlayerPrefs.SetInt("ContinueFromMenu", 0);

				CharacterTypeToPrefab.CharacterType unlockedType = gameFighterGOP1.GetComponent<Character>().Unlocks;

				if (unlockedType != CharacterTypeToPrefab.CharacterType.Void) {
					Character unlockedCharacter = characterLoader.LoadFromPlayerPrefs(unlockedType);

					if (!unlockedCharacter.unlocked) {
						unlockedCharacter.unlocked = true;
						characterLoader.SaveCharacterToPlayerPrefs(unlockedType, unlockedCharacter);
						PlayerPrefs.SetInt("CharacterUnlocked", (int)unlockedType);
					}
				}
			}
		} else {

			PlayerPrefs.SetInt("ContinueFromMenu", 0);
			PlayerPrefs.SetInt("TeethGained", 0);

			EventSystem.RegisterEvent ("MatchesLostAgainst" + PuppyPlayerPrefs.Deserialize<CharacterTypeToPrefab.CharacterType>("EnemyCharacterType").ToString());

			EventSystem.RegisterEvent("TotalDeaths");
		}

		// The floor covers losses, where exp is still 0, and wins where the level difference pulls
		// exp low. For example, 20 - 21 = -1 becomes 10.
		if (exp < 10) {
			exp = 10;
		}

		characterPlayer.Experience += exp;

		int expLevel = EndOfMatchController.CalculateLevelExperience(characterPlayer.RealLevel);

		// Only one level is gained per call. At most the surplus over the threshold carries over,
		// and level 30 is the cap.
		if (characterPlayer.Experience > expLevel && characterPlayer.RealLevel < 30) 
		{
			characterPlayer.RealLevel ++;

			if (characterPlayer.RealLevel == 30) {
				// On reaching 30, exp becomes what was needed to hit the threshold. For example,
				// threshold 100, prior 90 and gain 20 give Experience 110, then exp = 100 - 90 =
				// 10 and Experience 0.
				exp = expLevel - (characterPlayer.Experience - exp);
				characterPlayer.Experience = 0;
			} else {
				characterPlayer.Experience = characterPlayer.Experience - expLevel;
			}

			EventSystem.RegisterEvent ("PlayerLevel");
			
		} else if (characterPlayer.RealLevel == 30){

			characterPlayer.Experience = 0;
			exp = 0;
		}

		characterLoader.SaveCharacterToPlayerPrefs(characterPlayer.Type, characterPlayer);
		// The value saved under "XpGainedLastCombat" is the adjusted exp, which can differ from
		// what was added above.
		PlayerPrefs.SetInt("XpGainedLastCombat", exp);
	}

	private IEnumerator LoadSceneAsync(string scene)
	{
		// Activation is held back until the load reaches 0.9, the point where Unity stops
		// progressing until activation is allowed. It is then released.
		AsyncOperation operation = Application.LoadLevelAsync(scene);
		operation.allowSceneActivation = false;

		while (!operation.isDone) 
		{
			Log.Debug("Loading Scene " + scene + "..." + operation.progress.ToString() + "%");

			if (operation.progress >= 0.9f) 
			{
				operation.allowSceneActivation = true; 
			}

			yield return null; 
		}

		Log.Debug("Scene loaded");
	}

	#endregion
	
	#region online versus

	/// <summary>
	/// Serialises the player's turn as the animation names, each followed by "|" ("void|" when
	/// empty), then "|||", then the three damage values. For example, ["attack_combo2"] with
	/// damages 4, 0 and 3 gives "attack_combo2||||4|0|3".
	/// </summary>
	public string StringifyPlayerAttack()
	{
		string anims = string.Empty;

		for(int i = 0; i < _animations.Count; i++)
		{
			anims += _animations[i] + "|";
		}

		if(_animations.Count == 0)
		{
			anims = "void|";
		}

		// The damage fields are zeroed at the end of EndPlayerTurn, so this is only non-zero when
		// called before that, e.g. from OnEndPlayerTurn. float.ToString uses the current culture's
		// decimal separator.
		string damage = _damagePrimary.ToString() + "|" + _damageSecondary.ToString() + "|" + _damageSpecial.ToString();

		return (anims + "|||" + damage);
	}

	#endregion
}
