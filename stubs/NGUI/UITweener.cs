// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenRotation, TweenScale): Update moves from `from` to `to` over `duration`, then onFinished runs.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
    public float duration = 1f;
    /// <summary>Run when the tween reaches its end in either direction; the scene wires the owner's finish method here.</summary>
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor;
    float mDirection = 1f;

    /// <summary>The tweened value of the object.</summary>
    protected abstract Vector3 value { get; set; }

    /// <summary>A tween waits to be played (the scene's tweens start switched off); one given no range starts and ends where its object is.</summary>
    protected virtual void Awake()
    {
        if (from == to)
            from = to = value;
        enabled = false;
    }

    public void PlayForward()
    {
        Play(1f);
    }

    public void PlayReverse()
    {
        Play(-1f);
    }

    void Play(float direction)
    {
        mDirection = direction;
        enabled = true;
    }

    /// <summary>Back to the start of the current direction, without finishing.</summary>
    public void ResetToBeginning()
    {
        mFactor = mDirection < 0f ? 1f : 0f;
        value = Vector3.Lerp(from, to, mFactor);
    }

    void Update()
    {
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        mFactor = Mathf.Clamp01(mFactor + step * mDirection);
        value = Vector3.Lerp(from, to, mFactor);
        if ((mDirection > 0f && mFactor >= 1f) || (mDirection < 0f && mFactor <= 0f))
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }
}

public class TweenPosition : UITweener
{
    protected override Vector3 value
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }
}

public class TweenRotation : UITweener
{
    protected override Vector3 value
    {
        get { return transform.localEulerAngles; }
        set { transform.localEulerAngles = value; }
    }
}

public class TweenScale : UITweener
{
    protected override Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }
}
