/*
 * Controls a turn countdown shown through a LabelLerpValue. The StartTurnTimmer overloads set the
 * starting value and begin the lerp after a delay, and Update moves the object's z according to
 * the current value.
 */
using UnityEngine;

public class TurnTimmer : MonoBehaviour
{
    public LabelLerpValue labelLerp;

    private UILabel label;

    private MatchControllerFunctions matchController;

	// Use this for initialization
	void Start ()
	{
        // Falls back to a LabelLerpValue on the same object when none is assigned in the editor.
        if (labelLerp == null)
        {
            labelLerp = GetComponent<LabelLerpValue>();
            Log.Warn("labelLerp has not been referenced in the editor"); 
        }
	    label = labelLerp.label;
	}
	
	// Update is called once per frame
	void Update ()
	{        
        float currentTime = labelLerp.CurrentValue;
        // Below 11 the z becomes -100, otherwise 100; x and y are kept.
        if ( currentTime < 11)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -100);
        }
	    else
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 100);
        }
        
	}


    public void StartTurnTimmer()
    {
        labelLerp.StartLerp();
    }

    public void StartTurnTimmer(float delay)
    {
        labelLerp.from = 30;
        // Invoke calls StartTurnTimmer by name after delay seconds; this one-argument overload
        // always starts from 30.
        Invoke("StartTurnTimmer", delay);
    }

    public void StartTurnTimmer(float delay, float time)
    {
        labelLerp.from = time;
        Invoke("StartTurnTimmer", delay);
    }


    public void AddTime(float time)
    {  
        labelLerp.AddTime(time);
    }

    public void StopTurnTummer()
    {
        labelLerp.StopLerp();
    }
}
