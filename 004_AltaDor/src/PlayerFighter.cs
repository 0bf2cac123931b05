/*
 * Tracks a fighter's life and defense values and animates them on UISlider bars as fractions of
 * totalLifePoints. DoDamage lets defense absorb damage first, lowers life at once and drains the
 * defense bar. It then redraws the life bar, with a darker bar trailing behind it. Setting
 * LifePoints clamps it to 0..totalLifePoints, and each life update also resets defense to zero.
 * InitializeLife must run first so the fractions divide by a non-zero total.
 */
using UnityEngine;
using System.Collections;
using System;

public class PlayerFighter : MonoBehaviour
{
	public float totalLifePoints = 0.0f;
	public UISlider lifebar;
	public UISlider darklifebar;
	public UISlider defenseBar;

	Character character;
	private float lifePoints = 0.0f;
	private float defenseValue = 0.0f;

	public float LifePoints
	{
		get { return lifePoints; }
		set 
		{
			if (value <= 0.0f)
			{
				lifePoints = 0.0f;
				UpdateLifeBar ();
				DefenseValue = 0.0f;
			}  
			else 
			{
				lifePoints = value;

				// Values above the total are clamped to it.
				if (lifePoints > totalLifePoints)
				{
					lifePoints = totalLifePoints;
				}

				UpdateLifeBar ();
				DefenseValue = 0.0f;
			}
		}
	}

	public float DefenseValue
	{
		get { return defenseValue; }
		set {
			if (value <= 0.0f)
			{
				defenseValue = 0.0f;

				if (defenseBar.enabled)
				{
					StartCoroutine(UpdateSliderProggresiveCoroutine(defenseBar, 0.0f, 2.0f, 2.0f));
				}
			} 
			else 
			{
				// The bar animates only when defense rises; a lower positive value is stored
				// without a redraw.
				if (value > defenseValue && defenseBar.enabled)
				{
					StartCoroutine(UpdateSliderProggresiveCoroutine(defenseBar, value, 2.0f));
				}

				defenseValue = value;
			}
		}
	}

	public void DoDamage(float damage)
	{
		// With defense 3 and damage 5, life loses 2 and the defense bar targets 0. With defense 5
		// and damage 3, life loses nothing and the bar targets 2.
		float damageToLife = damage - DefenseValue;

		if (damageToLife < 0.0f) 
		{
			damageToLife = 0.0f;
		}

		float defenseToRemove = DefenseValue - damage;

		if (defenseToRemove < 0.0f) 
		{
			defenseToRemove = 0.0f;
		}

		// Changes the field directly, bypassing the setter, so the bar redraw waits for the
		// coroutine's callback.
		lifePoints -= damageToLife;

		StartCoroutine(UpdateSliderProggresiveCoroutine(defenseBar, defenseToRemove, 4.0f, 0.1f, () => RecalculateLife(damageToLife)));
	}

	void RecalculateLife(float lifeDamage)
	{
		DefenseValue = 0.0f;
		UpdateLifeBar ();
	}

	void UpdateLifeBar()
	{
		if (lifePoints <= 0.0f)
		{
			if (lifebar.enabled)
			{
				// The life bar moves first. Its callback then moves the dark bar more slowly,
				// after half a second, leaving a trail of the lost life.
				StartCoroutine(UpdateSliderProggresiveCoroutine(lifebar, 0.0f, 4.0f, 0.1f, () => StartCoroutine(UpdateSliderProggresiveCoroutine(darklifebar, 0.0f, 0.75f, 0.5f))));
			}
		} 
		else 
		{
			if (lifebar.enabled)
			{
				StartCoroutine(UpdateSliderProggresiveCoroutine(lifebar, lifePoints, 4.0f, 0.1f, () => StartCoroutine(UpdateSliderProggresiveCoroutine(darklifebar, lifePoints, 0.75f, 0.5f))));
			}

			DefenseValue = 0.0f;
		}
	}

	public void DeactivateAnimator() {
		gameObject.GetComponent<Animator> ().speed = 0;
	}

	public void InitializeLife(float lifeBonus)
	{
		totalLifePoints = totalLifePoints + lifeBonus;
		lifePoints = totalLifePoints;
		lifebar.value = lifePoints/totalLifePoints;
	}

	public IEnumerator UpdateSliderProggresiveCoroutine(UISlider sliderBar, float value, float speed, float delay = 0.0f, Action onFinished = null)
	{
		float __from = sliderBar.value;
		// Converts to 0..1 by dividing by the total; for example, 30 of 120 life gives 0.25.
		float __to = value/totalLifePoints;
		float __frameValue = 0.01f;
		float tParam = 0.0f;

		yield return new WaitForSeconds(delay);

		// tParam grows by deltaTime*speed each frame, so speed 4 ends in about a quarter second.
		// The assignment after the loop sets the exact target.
		while (__frameValue != __to && tParam <= 1f)
		{
			__frameValue = Mathf.Lerp (__from, __to, tParam);
			// A zero is never written mid-animation, but the final assignment still sets zero when
			// that is the target.
			if (__frameValue != 0.0f)
			{
				sliderBar.value = __frameValue;
			}
			tParam += Time.deltaTime * speed;
			yield return null;
		}   

		sliderBar.value = __to;

		if (onFinished != null)
			onFinished();
	}

    public void LaunchWwiseSoundEvent(string eventName)
    {
        // Posts the Wwise event only while "SoundDisabled" is 0, which is also its default.
        if(PlayerPrefs.GetInt("SoundDisabled", 0) == 0)
            AkSoundEngine.PostEvent(eventName, gameObject);
    }
}
