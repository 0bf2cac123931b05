/*
 * Drives the defense minigame as a chain of DefenseBar instances played one after another. On
 * enable it resets the bonus, derives the sweep duration from the player's Defense stat and, after
 * one frame, starts the first bar. Each click goes through OnDefenseClicked to the active bar,
 * whose onClick calls back into CalculateBonus. A close hit adds to the running bonus and unlocks
 * the next bar, while a miss ends the sequence. Either way, the match controller is told the
 * outcome.
 */
using UnityEngine;
using System.Collections;

public class DefenseController : MonoBehaviour 
{
	public AnimationCurve[] Curves;
	public DefenseBar[] SlidersDefensa;
	public LabelFeedback LabelFeedback;

	public int MatchId;
	protected bool defenseFinished = false;
	float speed;

	Character player;
	public GameObject PlayerParent;

	protected float totalDefenseBonus = 0;
	protected int currentDefenseBar = 0;

	public MatchControllerFunctions _matchController;
	public GameModeManager gameModeManager;

	public float TotalDefenseBonus
	{
		get { return totalDefenseBonus; }
	}

	bool currentDefensePressed;

	public TweenPosition CoverTweenEnter;
	public TweenPosition CoverTweenExit;
	public ShakeEffect shakeEffect;

	// Use this for initialization
	void Start () 
	{ 
		foreach(DefenseBar bar in SlidersDefensa)
		{
			bar.onClick += CalculateBonus;
		}
	}

	public void Initialize()
	{

	}

	void OnEnable()
	{
		totalDefenseBonus = 0;
		player = PlayerParent.GetComponentInChildren<Character>();

		GameObject player1Controller = _matchController.gameFighterPivotPlayer1;
		if(player1Controller.GetComponentInChildren<PlayerFighter>() != null)
			player1Controller.GetComponentInChildren<PlayerFighter>().DefenseValue = 0;

		defenseFinished = false;
		// Starts at -1 so the first unlock advances it to bar 0.
		currentDefenseBar = -1;

		if(player != null)
		{
			// A higher Defense gives a longer tween; for example, Defense 20 yields 0.8 seconds
			// per sweep.
			speed = 0.6f + (player.Defense * 0.01f); 
		}
		else
		{
			speed = 0.6f;
		}

		StartCoroutine(WaitToMove());
	}

	// Delay to let UIPanels and DefenseBar components activate
	IEnumerator WaitToMove(){
		yield return new WaitForEndOfFrame ();
		StartCoroutine (unlockNextDefenseBar ());
	}

	IEnumerator unlockNextDefenseBar(){
		if(currentDefenseBar < SlidersDefensa.Length){
			currentDefenseBar++;
			AnimationCurve curva = Curves[UnityEngine.Random.Range(0, Curves.Length)];
			SlidersDefensa[currentDefenseBar].InitializeMovement(speed , curva);
			// Clicks stay blocked by currentDefensePressed until 0.2 seconds after the bar starts
			// moving.
			yield return new WaitForSeconds (0.2f);	
			currentDefensePressed = false;
		}
	}

	public void CalculateBonus(DefenseBar defenseBar, float distance)
	{
		string text = string.Empty;
		string soundRes = "Play_Interface_Defense";
		float localBonus = 0f;
		if(distance < 0.75f)
		{
			SlidersDefensa[currentDefenseBar].SuccessSprite();
			// Appends the 1-based bar number, giving Play_Interface_Defense2 for the second bar.
			soundRes += (currentDefenseBar+1 );
			if(distance < 0.25f)
			{
				localBonus = 1f;
			}
			else
			{
				// Distances between 0.25 and 0.75 fall off linearly; for example, 0.5 gives 1 -
				// 0.25*2 = 0.5.
				localBonus = 1 - ((distance - 0.25f) * 2f);
			}
			// Later bars weigh more: a 0.5 hit on the second bar (index 1) adds 0.5*2*0.1 = 0.1.
			totalDefenseBonus += (localBonus * (currentDefenseBar+1)) * 0.1f;
			Log.Debug("totalDefense: " + totalDefenseBonus.ToString());
			_matchController.DefenseHit(totalDefenseBonus);
		}
		else
		{
			SlidersDefensa[currentDefenseBar].FailSprite();
			defenseFinished = true;
			text = Localization.Localize("DEFENSE_FAILED");
			soundRes = "Play_Interface_DefenseFail";
			_matchController.DefenseEnded(false);
		}
		if(PlayerPrefs.GetInt("SoundDisabled", 0) == 0){
			AkSoundEngine.PostEvent(soundRes, this.gameObject);
		}
		if(defenseFinished == false)
		{
			if((currentDefenseBar+1) == SlidersDefensa.Length)
			{
				text = Localization.Localize("DEFENSE_COMPLETED");
                defenseFinished = true;
				_matchController.DefenseEnded(true);
			}
			else
			{
				// Shows progress as the count of bars passed, the localized separator, then the
				// total bar count.
				text = (currentDefenseBar + 1) + Localization.Localize("N_OUT_OF_N") + SlidersDefensa.Length;
				StartCoroutine(unlockNextDefenseBar());
			}
		}
		LabelFeedback.ShowFeedbackLabel(text);
	}

	public void OnDefenseClicked()
	{
		// Ignores repeat clicks until the next bar has been running for 0.2 seconds.
		if(currentDefensePressed == false)
		{
			currentDefensePressed = true;
			SlidersDefensa[currentDefenseBar].OnClickDefense();
		}
	}

	void OnDestroy()
	{
		// Removes the handlers added in Start so the bars stop calling into this object.
		foreach(DefenseBar bar in SlidersDefensa)
		{
			bar.onClick -= CalculateBonus;
		}
	}
	
}
