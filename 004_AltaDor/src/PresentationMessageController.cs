/*
 * Handles taps on the intro message. The first tap finishes the typewriter text and shows a
 * localized tap-to-continue prompt. The next tap loads the scene.
 */
using UnityEngine;

public class PresentationMessageController : MonoBehaviour {

	private bool messageEnded = false;
	public TypewriterEffect typeWritterEffect;
	
    public LoadScene loadScene;
    public UILabel label;

    public void Tap()
    {
        if (messageEnded)
        {
            loadScene.LoadBuiltInScene();
        }
        else
        {
            typeWritterEffect.Finish();
            MessageEnded();
        }
    }

	public void MessageEnded(){
		messageEnded = true;
		label.text = Localization.Localize ("TAP_TO_CONTINUE");
	}
}
