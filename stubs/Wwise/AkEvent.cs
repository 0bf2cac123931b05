// Stand-in for Wwise's Unity components AkUnityEventHandler and AkEvent (the audio engine is not
// available here). A handler acts (HandleEvent) when one of the triggers in triggerList fires. Trigger ids
// are AkUtilities.ShortIDGenerator.Compute of the trigger's name: "Awake", "Start" and "Destroy" are the
// handler's own messages; "AkTriggerEnable" fires whenever the handler itself is enabled; any other name
// is an AkTrigger* component on the same GameObject, which must be added before the handler (the handler
// hooks into its triggerDelegate in Awake).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public abstract class AkUnityEventHandler : MonoBehaviour
{
    static readonly uint AwakeID = AkUtilities.ShortIDGenerator.Compute("Awake");
    static readonly uint StartID = AkUtilities.ShortIDGenerator.Compute("Start");
    static readonly uint DestroyID = AkUtilities.ShortIDGenerator.Compute("Destroy");
    static readonly uint EnableID = AkUtilities.ShortIDGenerator.Compute("AkTriggerEnable");

    public List<uint> triggerList = new List<uint> { StartID };
    public bool useOtherObject;

    public abstract void HandleEvent(GameObject in_gameObject);

    protected virtual void Awake()
    {
        foreach (Component c in GetComponents<Component>())
        {
            FieldInfo field = c.GetType().GetField("triggerDelegate");
            uint id = AkUtilities.ShortIDGenerator.Compute(c.GetType().Name);
            if (field == null || id == EnableID || !triggerList.Contains(id))
            {
                continue;
            }
            Delegate handler = Delegate.CreateDelegate(field.FieldType, this, "HandleEvent");
            field.SetValue(c, Delegate.Combine((Delegate)field.GetValue(c), handler));
        }
        if (triggerList.Contains(AwakeID))
        {
            HandleEvent(null);
        }
    }

    protected virtual void OnEnable()
    {
        if (triggerList.Contains(EnableID))
        {
            HandleEvent(null);
        }
    }

    protected virtual void Start()
    {
        if (triggerList.Contains(StartID))
        {
            HandleEvent(null);
        }
    }

    protected virtual void OnDestroy()
    {
        if (triggerList.Contains(DestroyID))
        {
            HandleEvent(null);
        }
    }
}

/// <summary>Posts the event eventID on its GameObject (or the trigger's, with useOtherObject).</summary>
public class AkEvent : AkUnityEventHandler
{
    public int eventID;
    uint playingID;

    public override void HandleEvent(GameObject in_gameObject)
    {
        GameObject target = (useOtherObject && in_gameObject != null) ? in_gameObject : gameObject;
        playingID = AkSoundEngine.PostEvent((uint)eventID, target);
    }

    /// <summary>Stops the last posting, if any.</summary>
    public void Stop(int transitionDuration)
    {
        if (playingID != 0)
        {
            AkSoundEngine.StopPlayingID(playingID);
            playingID = 0;
        }
    }
}
