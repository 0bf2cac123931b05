/*
 * Drives one popup. Initialize sets the labels. OpenNotification activates the object and plays
 * every child position and alpha tween forward. Accept and Close set the closing flag and play the
 * tweens in reverse. EndAnimation acts only while closing: it hides the object, passes the
 * accepted flag to OnFinished and destroys the object when DestroyOnClose is set.
 */
using UnityEngine;

public class NotificationManager : MonoBehaviour {

	public UILabel TitleLabel;
	public UILabel TextLabel;

	public GameObject AcceptButton;
	public GameObject CancelButton;

	private bool closing = false;

	public delegate void OnFinishedEvent(bool accepted);

    public OnFinishedEvent OnFinished;

    public bool DestroyOnClose = false;

	public bool accepted = false;

    public void EndAnimation()
    {
        // When an opening tween finishes, closing is still false, so the panel stays up.
        if (closing)
        {
			gameObject.SetActive(false);
			if(OnFinished != null)
				OnFinished(accepted);
            // Destroy comes after the callback, so the callback still has the object to use, now
            // inactive.
            if (DestroyOnClose)
                Destroy(gameObject);
        }
    }

	public void AcceptNotification(){
		accepted = true;
		CloseNotification();
	}

    public void CloseNotification()
    {
        closing = true;
        foreach (TweenPosition tp in gameObject.GetComponentsInChildren<TweenPosition>())
        {
            tp.PlayReverse();
        }
        foreach (TweenAlpha ta in gameObject.GetComponentsInChildren<TweenAlpha>())
        {
            ta.PlayReverse();
        }
    }
	
	public void OpenNotification(string newTitle, string newText){
		Initialize (newTitle, newText);
		OpenNotification ();

	}

    public void OpenNotification()
    {
		closing = false;
        gameObject.SetActive(true);
        foreach (TweenPosition tp in gameObject.GetComponentsInChildren<TweenPosition>())
        {
            tp.PlayForward();
        }
        foreach (TweenAlpha ta in gameObject.GetComponentsInChildren<TweenAlpha>())
        {
            ta.PlayForward();
        }
    }

	public void Initialize(string newTitle, string newText){
		TitleLabel.text = newTitle;
		TextLabel.text = newText;
	}
}
