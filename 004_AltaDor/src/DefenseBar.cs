/*
 * Runs one timing bar of the defense minigame: a tweened mover sweeps across the bar until a click
 * stops it. On click, the bar measures the world distance from the mover to a randomly placed
 * target and passes it to onClick subscribers, who then pick the success or fail sprite. Awake
 * must run before OnEnable, because OnEnable uses the cached sprite and tweener.
 */
using UnityEngine;

public class DefenseBar : MonoBehaviour 
{
	public delegate void DefenseBarEvent(DefenseBar bar, float value);
	public DefenseBarEvent onClick;

	public GameObject Target;
	public GameObject MoverIdle;
	private UISprite MoverSprite;
	public UISprite MoverComplete;
	public UISprite MoverFail;
	UITweener tweener;
	bool shouldPress;

	public string SpriteName;
	public string SpriteSuccessName;
	public string SpriteFailedName;


	void Awake()
	{
		tweener = GetComponentInChildren<UITweener>();
		MoverSprite = MoverIdle.GetComponent<UISprite>();
	}

	void OnEnable()
	{
		MoverSprite.spriteName = SpriteName;
		StopMovement();
	}

	// Use this for initialization
	void Start () 
	{
		// Range with int arguments excludes the maximum, so the target's x lies in -1100..1099
		// local units.
		int randomInt = Random.Range(-1100,1100);
		Target.transform.localPosition = new Vector3(randomInt,0,0);
	}

	public void InitializeMovement(float speed, AnimationCurve curve)
	{
		tweener.animationCurve = curve;
		tweener.duration = speed;

		tweener.ResetToBeginning();
		tweener.PlayForward();
	}

	public void SuccessSprite()
	{
		MoverSprite.spriteName = SpriteSuccessName;
	}

	public void FailSprite()
	{
		MoverSprite.spriteName = SpriteFailedName;
	}

	public void StopMovement()
	{
		tweener.enabled = false;
	}

	public void OnClickDefense()
	{
		float valor = Vector3.Distance(Target.transform.position, MoverIdle.transform.position);
		MoverIdle.GetComponent<UISprite>().spriteName = MoverComplete.spriteName;
		StopMovement();

		if(onClick != null)
		{
			onClick(this, valor);
		}
	}
}
