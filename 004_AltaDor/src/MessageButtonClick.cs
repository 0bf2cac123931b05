/*
 * Plays the message background's slide, fade and height tweens and this button's own move tween on
 * the first click only, because the pressed flag makes every later click do nothing.
 */
using UnityEngine;

public class MessageButtonClick : MonoBehaviour {
	
	public GameObject MessageBackground;

	private bool pressed = false;
	
	public void OnClick()
	{
		if(!pressed)
		{
			foreach(TweenPosition tween in MessageBackground.GetComponents<TweenPosition>())
			{
				tween.enabled = true;
			}
			foreach(TweenAlpha tween in MessageBackground.GetComponentsInChildren<TweenAlpha>())
			{
				tween.enabled = true;
			}
			MessageBackground.GetComponent<TweenHeight>().enabled = true;
			this.GetComponent<TweenPosition>().enabled = true;
			pressed = true;
		}
		else
		{
			
		}
	}
}
