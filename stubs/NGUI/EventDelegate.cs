// Stand-in for NGUI's EventDelegate (a method of a script named in the scene, or a C# callback) and the
// NGUITools helpers the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    Callback mCallback;

    EventDelegate() { }
    public EventDelegate(Callback call) { mCallback = call; }
    /// <summary>Calls the target's method of that name, with no arguments.</summary>
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    void Execute()
    {
        if (mCallback != null) mCallback();
        else if (mTarget != null && !string.IsNullOrEmpty(mMethodName)) mTarget.CallByName(mMethodName, null);
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray())
        {
            if (d != null) d.Execute();
        }
    }

    /// <summary>Adds the callback unless the list already holds it.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate found = list.Find(d => d != null && d.mCallback == callback);
        if (found != null) return found;
        found = new EventDelegate(callback);
        list.Add(found);
        return found;
    }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    /// <summary>A click on an active object, as NGUI's camera sends it: the OnClick message (UIButton runs its onClick).
    /// The camera's ray does not hit a disabled collider, so such an object gets no click.</summary>
    public static void Click(GameObject go)
    {
        Collider2D collider = go == null ? null : go.GetComponent<Collider2D>();
        if (collider != null && !collider.enabled) return;
        if (go != null && go.activeInHierarchy) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }
}
