/*
 * Plays a Wwise event either through an AkEvent component or by posting an event name.
 * launchCondition sets the timing: at Start, after delay seconds, on request, or when the object
 * is destroyed. Playback is skipped when player prefs disable music or sound for the event's type,
 * and StopSoundEvent stops whichever form was started.
 */
using UnityEngine;
using System.Collections;

public class WwiseSoundEvent : MonoBehaviour {

    public enum EventTypeEnum
    {
        Reference,
        String,
    }
    public enum LaunchCondition
    {
        OnStart,
        AfterDelay,
        OnExternalRequest,
        OnDestroy
    }
    public enum EventSoundType
    {
        Music,
        Sound
    }

    public AkEvent soundEvent;
    public EventTypeEnum eventType;
    public LaunchCondition launchCondition;
    public EventSoundType soundType = EventSoundType.Sound;
    public string eventName;
    
    public float delay;
    
    public bool useOldStart = true;

    private uint playingID;
	// Use this for initialization
	void Start ()
	{
	    LaunchEventOnCondition();
	}

    void OnDestroy()
    {
        // Any playing sound is stopped first; an OnDestroy event is then launched as the object
        // goes away.
        StopSoundEvent();
        if (launchCondition == LaunchCondition.OnDestroy)
        {
            LaunchEventInstantly();
        }
    }

    public void LaunchEventOnCondition()
    {
        switch (launchCondition)
        {
            case LaunchCondition.AfterDelay:                
                StartCoroutine(_launchEventDelay());
                break;
            case LaunchCondition.OnStart:
                LaunchEventInstantly();
                break;
            // OnExternalRequest waits for a caller to use LaunchEventInstantly or
            // LaunchEventWithDelay.
            case LaunchCondition.OnExternalRequest:
                break;
            default:
                break;
        }
    }

    public void LaunchEventInstantly()
    {
        switch (soundType)
        {
            case EventSoundType.Music:
			// Only a stored 1 blocks playback; a missing key counts as enabled.
			if (PlayerPrefs.GetInt ("MusicDisabled", 0) == 1) {
                    Debug.Log("Music is disabled");
                    return;
                }
                break;
            case EventSoundType.Sound:
			if (PlayerPrefs.GetInt ("SoundDisabled", 0) == 1) {
                    Debug.Log("Sound is disabled");
                    return;
                }
                break;
        }

        if (eventType == EventTypeEnum.Reference)
        {
            if (useOldStart)
            {
                // Disabling and re-enabling the component re-runs its enable handling to restart
                // the event.
                soundEvent.enabled = false;
                soundEvent.enabled = true;
            }else
            {
                soundEvent.enabled = true;
                // This path stops any running instance before handling the event again on the
                // component's object.
                soundEvent.Stop(0);
                soundEvent.HandleEvent(soundEvent.gameObject);
            }
        }
        else
        {
            // Only this path records a playing ID, which StopSoundEvent uses.
            playingID = AkSoundEngine.PostEvent(eventName, gameObject);
        }
    }

    public void LaunchEventWithDelay()
    {
        StartCoroutine(_launchEventDelay());
    }

    IEnumerator _launchEventDelay()
    {
        yield return new WaitForSeconds(delay);
        LaunchEventInstantly();
    }

    public void StopSoundEvent()
    {
        if (eventType == EventTypeEnum.Reference)
        {
            soundEvent.Stop(0);
            if (useOldStart)
            {
                soundEvent.enabled = false;
            }
        }
        else if (playingID != 0)
        {
            AkSoundEngine.StopPlayingID(playingID);
            playingID = 0;
        }
    }

    public void StopAllSounds()
    {
        // Stops every sound in the Wwise engine, not just this object's.
        AkSoundEngine.StopAll();
    }
}
