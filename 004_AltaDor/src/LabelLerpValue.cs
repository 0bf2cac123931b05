/*
 * Counts a label from from to to in steps of delta every deltaTime seconds, then raises
 * onLabelLerpFinished.
 */
using UnityEngine;
using System.Collections;

public class LabelLerpValue : MonoBehaviour 
{
	public delegate void LabelLerpEvent();
	public LabelLerpEvent onLabelLerpFinished;

	public float from;
	public float to;
	public float delta;
	public float deltaTime;
	private float currentValue;
	public UILabel label;

	public float CurrentValue
	{
		get { return currentValue; }
		// Assignments are ignored; only the coroutine and AddTime change the value.
		set { }
	}

	public void StartLerp()
	{
		// Started by name so StopLerp can stop it by the same name.
		StartCoroutine("_Lerp");
	}

	public void StopLerp()
	{
		StopCoroutine("_Lerp");
		label.text = string.Empty;
	}

	public void AddTime(float time)
	{
		currentValue += time;
		label.text = currentValue.ToString();
	}

	IEnumerator _Lerp()
	{
		currentValue = from;
		while(currentValue != to)
		{
			// Clamping lands exactly on to; for example, 10 to 0 with delta -3 shows 7, 4, 1, 0.
			// Delta must be nonzero and point toward to for the loop to end.
			currentValue = delta > 0 ? Mathf.Min(currentValue + delta, to) : Mathf.Max(currentValue + delta, to);
			label.text = currentValue.ToString();
			yield return new WaitForSeconds(deltaTime);
		}
		if(onLabelLerpFinished != null)
			onLabelLerpFinished();
	}
}
