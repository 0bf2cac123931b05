/*
 * Receives calls on a fighter's animated object and passes their effects on to the rest of the
 * fight: opponent reactions, hit effects, sounds, pivot moves and animator speed. In the "Game",
 * "Bonus" and "Anims" scenes only, Start walks from this object's parent pivot through its
 * OpponentRef to the opponent's AnimationTransitioner. Methods that use those references therefore
 * work only in those scenes.
 */
using UnityEngine;
using Zaltavex.Puppy2D;

public class AnimationAlerter : MonoBehaviour
{
	GameObject gameFighterPivot;
	GameObject gameOpponentPivot;
	AnimationTransitioner gameOpponentAnimationTransitioner;
	HitEffectController hitEffectController;

	float _timeBefore;
	float _timeAfter;

	void Start()
	{
		if (Application.loadedLevelName.Equals ("Game") || Application.loadedLevelName.Equals ("Bonus") || Application.loadedLevelName.Equals ("Anims"))
		{
			_timeBefore = _timeAfter = Time.realtimeSinceStartup;

			// This object must sit directly under the fighter pivot, and that pivot must carry an
			// OpponentRef.
			gameFighterPivot = gameObject.transform.parent.gameObject;
			gameOpponentPivot = gameFighterPivot.GetComponent<OpponentRef> ().gameFighterOpponetPivot;
			gameOpponentAnimationTransitioner = gameOpponentPivot.GetComponentInChildren<AnimationTransitioner> ();
			hitEffectController = gameObject.GetComponent<HitEffectController> ();
		}
	}

	public void MoveFighterForward()
	{
		Vector3 newPos = gameFighterPivot.transform.localPosition;
		newPos.z = -2.0f;

		gameFighterPivot.transform.localPosition = newPos;
	}

	public enum HitType
	{
		Hit1,
		Hit2,
		Hit3
	};

	public void AlertOpponentHit(HitType hit)
	{
		// The enum ordinal is the index into the transitioner's hit names, so Hit1 becomes 0 and
		// plays "hit1".
		gameOpponentAnimationTransitioner.ResponseOfOpponentHit((int)hit);
	}

	public void AlertOpponentHitOrDeath(HitType hit)
	{
		gameOpponentAnimationTransitioner.ResponseOfOpponentHitOrDeath((int)hit);
	}

	public void PlaySound(AudioClip clip)
	{
		GetComponent<AudioSource>().PlayOneShot(clip);
	}

	public void ChangeSpeed()
	{
		_timeAfter = Time.realtimeSinceStartup;
		// The speed changes only when this call comes 2.5 to 3.5 real seconds after the last
		// change or after Start. A call 3 s later picks a speed from 0.9 to 1.1 and restarts the
		// window. Calls 1 s or 4 s later change nothing and do not reset the timer.
		if (_timeAfter - _timeBefore >= 2.5 && _timeAfter - _timeBefore <= 3.5)
		{
			_timeBefore = _timeAfter;
			float randomSpeed = Random.Range (0.9F, 1.1F);
			GetComponent<Animator>().speed = randomSpeed;
		}
	}

	public void StopAnimator()
	{
		GetComponent<Animator>().speed = 0;
	}

	public void DeactivateAnimator() {
		StopAnimator ();
	}

	public void PlayChildrenAnimation(string animationName)
	{
		// GetChild(0) needs at least one child. That child is activated, then given a callback
		// that deactivates it again.
		var childGO = gameObject.transform.GetChild (0).gameObject;
		
		if (childGO != null) 
		{
			childGO.SetActive(true);
			StartCoroutine(childGO.GetComponent<Animator>().PlayWithOptions(animationName, () => {childGO.SetActive(false);}));
		}
	}

	public void PlayHitEffect(HitEffectController.AttackType type)
	{
		// GetHitAttackType uses First, so the controller's list must contain this attack type.
		hitEffectController.GetHitAttackType (type).hit.SetActive (true);
	}


	public void EnableTweenMoveForWalk()
	{
		// Rewinds the tween before enabling it, so each walk starts from the tween's beginning
		// position.
		gameFighterPivot.GetComponent<TweenPosition>().ResetToBeginning();
		gameFighterPivot.GetComponent<TweenPosition>().enabled = true;
		gameFighterPivot.GetComponent<TweenPosition>().PlayForward();
	}


	public void PlayAnotherAnimation(string anim)
	{
		GetComponent<Animator>().Play(anim);
	}

}
