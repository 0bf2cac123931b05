/*
 * Plays a fighter's reactions to the opponent's hits. It shakes the scene's ShakeEffect, applies
 * damage through PlayerFighter, and picks the hit, walk, idle or death animation. The dead flag is
 * set once the death animation starts, and it stops later hit animations from returning to idle.
 */
using UnityEngine;
using System.Collections;
using Zaltavex.Puppy2D;

public class AnimationTransitioner : MonoBehaviour 
{
	public Variables variables;
	public ShakeEffect shake;

	void Start () 
	{
		shake = FindObjectOfType<ShakeEffect>();
	}
	
	bool dead  = false;

	/// <summary>
	/// Indexed by the hit number from AnimationAlerter, so valid indices are 0 to 2.
	/// </summary>
	string[] hits = {"hit1", "hit2", "hit3"};

	public virtual void ResponseOfOpponentHit(int hitIndex)
	{
		StartCoroutine(PlayAnim(hits[hitIndex]));
		shake.StartShaking(0.1f, 0.2f);
	}

	public virtual void ResponseOfOpponentHitOrDeath(int hitIndex)
	{
		shake.StartShaking(0.1f, 0.2f);

		UpdateLifeBar ();

		// Checked after UpdateLifeBar, which has already subtracted the damage from life.
		if (gameObject.GetComponent<PlayerFighter>().LifePoints > 0.0f)
		{
			Log.Debug("Life left: " + gameObject.GetComponent<PlayerFighter>().LifePoints);

			StartCoroutine(PlayAnim(hits[hitIndex]));
		}
		else
		{
			Log.Debug("Playing dead animation");
			PlayDeadAnimation();
		}
	}

	void UpdateLifeBar()
	{
		PlayerFighter playerFighter = GetComponent<PlayerFighter>();
		playerFighter.DoDamage(variables.totalDamage);
	}

	IEnumerator PlayAnim(string anim)
	{
		StartCoroutine (gameObject.GetComponent<Animator> ().PlayWithOptions (anim, () => {
			// After "hit3" the fighter plays "walk" and then "idle". Other hits go back to idle
			// unless death has started.
			if (anim.Equals ("hit3"))
			{
				StartCoroutine (gameObject.GetComponent<Animator> ().PlayWithOptions ("walk", () => {gameObject.GetComponent<Animator> ().Play ("idle");}));
			}
			else if (!dead)
			{
				gameObject.GetComponent<Animator> ().Play ("idle");
			}
			
		}));
		yield return null;
	}

	void PlayDeadAnimation()
	{
		dead = true;

		gameObject.GetComponent<Animator>().Play("dead1");
	}
}
