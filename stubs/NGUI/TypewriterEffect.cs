// Stand-in for NGUI's TypewriterEffect: reveals its UILabel's text a few characters at a time on game time.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Takes the label's text when enabled and shows it again at charsPerSecond; then runs onFinished.</summary>
public class TypewriterEffect : MonoBehaviour
{
    public int charsPerSecond = 20;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    UILabel label;
    string fullText;
    float shown;
    bool pending, active;

    void OnEnable() { pending = true; }

    void Begin()
    {
        pending = false;
        active = true;
        label = GetComponent<UILabel>();
        fullText = label.text;
        shown = 0;
    }

    void Update()
    {
        if (pending) Begin();
        if (!active) return;
        shown += charsPerSecond * Time.deltaTime;
        if (shown >= fullText.Length) Finish();
        else label.text = fullText.Substring(0, (int)shown);
    }

    /// <summary>Shows the whole text at once and runs onFinished.</summary>
    public void Finish()
    {
        if (pending) Begin();
        if (!active) return;
        active = false;
        label.text = fullText;
        EventDelegate.Execute(onFinished);
    }
}
