// Stand-in for NGUI's tweens (UITweener and TweenPosition, TweenRotation, TweenScale, TweenAlpha,
// TweenColor, TweenHeight, TweenTransform): they run on game time while enabled, and a tween played once
// switches itself off at its end and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    /// <summary>
    /// Only four methods here: NGUI's UITweener.Method also has BounceIn and BounceOut.
    /// </summary>
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
    public enum Style { Once, Loop, PingPong }

    public Method method;
    public Style style;
    public AnimationCurve animationCurve = new AnimationCurve();
    public float delay;
    public float duration = 1;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    [SerializeField] float mFactor;
    [SerializeField] bool mReverse;
    bool running;
    float startAt;

    /// <summary>How far along the tween is, 0 (from) to 1 (to).</summary>

    void Update()
    {
        if (!running)
        {
            running = true;
            startAt = Time.time + delay;
        }
        if (Time.time < startAt) return;
        float step = duration > 0 ? Time.deltaTime / duration : 1;
        mFactor += mReverse ? -step : step;
        if (style == Style.Loop && (mFactor > 1 || mFactor < 0))
        {
            mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong && (mFactor > 1 || mFactor < 0))
        {
            mFactor = mFactor > 1 ? 2 - mFactor : -mFactor;
            mReverse = !mReverse;
        }
        bool finished = style == Style.Once && (mReverse ? mFactor <= 0 : mFactor >= 1);
        mFactor = Mathf.Clamp01(mFactor);
        Sample();
        if (finished)
        {
            enabled = false;
            running = false;
            EventDelegate.Execute(onFinished);
        }
    }

    void Sample()
    {
        float t = mFactor;
        if (method == Method.EaseIn) t = 1 - Mathf.Cos(t * Mathf.PI / 2);
        else if (method == Method.EaseOut) t = Mathf.Sin(t * Mathf.PI / 2);
        else if (method == Method.EaseInOut) t = (1 - Mathf.Cos(t * Mathf.PI)) / 2;
        if (animationCurve != null) t = animationCurve.Evaluate(t);
        OnUpdate(t);
    }

    /// <summary>Applies the tween at t (0: from, 1: to).</summary>
    protected abstract void OnUpdate(float t);

    public void Play() { Play(true); }
    public void Play(bool forward)
    {
        mReverse = !forward;
        enabled = true;
    }
    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    /// <summary>Back to the start of the current direction; the delay counts again.</summary>
    public void ResetToBeginning()
    {
        running = false;
        mFactor = mReverse ? 1 : 0;
        Sample();
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 position { get { return transform.localPosition; } set { transform.localPosition = value; } }
    protected override void OnUpdate(float t) { transform.localPosition = from + (to - from) * t; }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float t) { transform.localRotation = Quaternion.Euler(from + (to - from) * t); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float t) { transform.localScale = from + (to - from) * t; }
}

/// <summary>Fades the widget on its object.</summary>
public class TweenAlpha : UITweener
{
    public float from = 1;
    public float to = 1;

    protected override void OnUpdate(float t)
    {
        // Only a UIWidget is faded. NGUI's TweenAlpha also fades a UIPanel, through their common
        // UIRect base.
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.alpha = from + (to - from) * t;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float t)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.color = Color.Lerp(from, to, t);
    }
}

public class TweenHeight : UITweener
{
    public int from = 100;
    public int to = 100;

    protected override void OnUpdate(float t)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.height = Mathf.RoundToInt(from + (to - from) * t);
    }
}

/// <summary>Moves, turns and scales its object from one transform to another.</summary>
public class TweenTransform : UITweener
{
    public Transform from;
    public Transform to;

    protected override void OnUpdate(float t)
    {
        // This stub does nothing while from is unset. NGUI instead tweens from the object's own
        // transform as it was when the tween began.
        if (from == null || to == null) return;
        transform.position = from.position + (to.position - from.position) * t;
        transform.rotation = Quaternion.Lerp(from.rotation, to.rotation, t);
        transform.localScale = from.localScale + (to.localScale - from.localScale) * t;
    }
}
