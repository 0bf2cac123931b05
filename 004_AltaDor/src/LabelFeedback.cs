/*
 * Shows a message that fades from opaque to transparent while rising three units from Pivot. Both
 * tweens are reset first, so each call restarts the animation.
 */
using UnityEngine;

public class LabelFeedback : MonoBehaviour 
{
	public UILabel Label;
	public Transform Pivot;

	public void ShowFeedbackLabel(string message)
	{
		Label.text = message;
		TweenAlpha tweenAlpha = Label.GetComponent<TweenAlpha>();
		TweenPosition tweenPosition = Label.GetComponent<TweenPosition>();

		tweenAlpha.ResetToBeginning();
		tweenAlpha.from = 1;
		tweenAlpha.to = 0;

		tweenPosition.ResetToBeginning();
		tweenPosition.position = Pivot.position;
		tweenPosition.from = Pivot.position;
		tweenPosition.to = new Vector3 (Pivot.position.x, Pivot.position.y + 3, 0);

		tweenAlpha.PlayForward();
		tweenPosition.PlayForward();
	}
}
