// Stand-in for NGUI's UIGrid, UIButton, UIPopupList and UIInput: layout in cells and the delegates the
// scenes wire to buttons, lists and inputs.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Lays its children out in cells from the top left, maxPerLine to a line (0: one line).</summary>
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200;
    public float cellHeight = 200;
    public int maxPerLine;

    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        foreach (Transform t in transform) list.Add(t);
        return list;
    }

    public void AddChild(Transform t)
    {
        t.parent = transform;
        Reposition();
    }

    public void Reposition()
    {
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            int along = maxPerLine > 0 ? i % maxPerLine : i;
            int line = maxPerLine > 0 ? i / maxPerLine : 0;
            Vector3 p = list[i].localPosition;
            list[i].localPosition = new Vector3(along * cellWidth, -line * cellHeight, p.z);
        }
    }
}

/// <summary>Runs onClick when it gets the OnClick message while enabled (see NGUITools.Click).</summary>
public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (enabled) EventDelegate.Execute(onClick);
    }
}

/// <summary>Setting a new value runs onChange, with current pointing at the list.</summary>
public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;
    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] string mSelected;

    public string value
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            mSelected = value;
            UIPopupList previous = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = previous; }
        }
    }

    public void Clear() { items.Clear(); }
}

/// <summary>Submit (the host's Enter) runs onSubmit, with current pointing at the input.</summary>
public class UIInput : MonoBehaviour
{
    public static UIInput current;
    public string value = "";
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    public void Submit()
    {
        UIInput previous = current;
        current = this;
        try { EventDelegate.Execute(onSubmit); }
        finally { current = previous; }
    }
}
