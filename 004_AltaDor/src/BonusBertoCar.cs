/*
 * Reacts to hits on the bonus opponent. UpdateLife subtracts the damage from the sibling
 * PlayerFighter, then compares the life left with the life captured in Start to pick a sound, the
 * damage effect and an animation played after half a second. Start must run before UpdateLife.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BonusBertoCar : MonoBehaviour {

    PlayerFighter pFighter;
	public GameObject damageEffect;
    private float totalLifePoints;
    //Sound Variables
    [SerializeField]
    public WwiseSoundEvent DamageSound;
    [SerializeField]
    public WwiseSoundEvent DeathSound;

    // Use this for initialization
    void Start () {
        pFighter = this.GetComponent<PlayerFighter>();
        totalLifePoints = pFighter.LifePoints;
    }

    public void UpdateLife(float damage) {
		pFighter.LifePoints = pFighter.LifePoints - damage;
		if (pFighter.LifePoints <= 0) {
            DeathSound.LaunchEventInstantly();
            damageEffect.SetActive (true);
			StartCoroutine (playAnimationRoutine (0.5f, "attack2"));
		} else if (pFighter.LifePoints < totalLifePoints/2) {
            DamageSound.LaunchEventInstantly();
			damageEffect.SetActive (true);
			StartCoroutine (playAnimationRoutine (0.5f, "attack1"));
		} else {
			this.GetComponent<Animator> ().Play ("idle");
		}
    }

	IEnumerator playAnimationRoutine(float delay, string animationName){
		yield return new WaitForSeconds (delay);
		this.GetComponent<Animator> ().Play (animationName);
	}
}
