// Stand-in for NGUI: UITweener, moves a value from `from` to `to` over the frames of the engine loop and reports the end.
using UnityEngine;

public abstract class UITweener : IgnoreTimeScale
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    public enum Style { Once, Loop, PingPong }
    public delegate void OnFinished(UITweener tween);

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public AnimationCurve animationCurve;
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public GameObject eventReceiver;
    public string callWhenFinished;
    public OnFinished onFinished;

    float mFactor;
    float mDirection = 1f;
    float mDelayLeft = -1f;

    // Where the tween stands, 0 at `from` and 1 at `to`.
    public float tweenFactor { get { return mFactor; } }

    void OnEnable()
    {
        UpdateRealTimeDelta();
        if (mDelayLeft < 0f) mDelayLeft = delay;
    }

    protected virtual void Update()
    {
        float delta = ignoreTimeScale ? UpdateRealTimeDelta() : Time.deltaTime;
        if (mDelayLeft > 0f) { mDelayLeft -= delta; return; }
        mFactor += duration > 0f ? mDirection * delta / duration : mDirection;

        if (style == Style.Loop && (mFactor > 1f || mFactor < 0f)) mFactor -= Mathf.Floor(mFactor);
        else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
            mDirection = -mDirection;
        }

        if (style == Style.Once && (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            mDelayLeft = -1f;
            enabled = false;
            if (onFinished != null) onFinished(this);
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
        }
        else Sample(mFactor, false);
    }

    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        switch (method)
        {
            case Method.EaseIn: val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val)); break;
            case Method.EaseOut: val = Mathf.Sin(0.5f * Mathf.PI * val); break;
            case Method.EaseInOut: val = val - Mathf.Sin(2f * Mathf.PI * val) / (2f * Mathf.PI); break;
            case Method.BounceIn: val = 1f - Bounce(1f - val); break;
            case Method.BounceOut: val = Bounce(val); break;
        }
        if (animationCurve != null && animationCurve.length > 0) val = animationCurve.Evaluate(val);
        OnUpdate(val, isFinished);
    }

    // Eases out with three shrinking bounces.
    static float Bounce(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    // Plays toward `to` (forward) or back toward `from`.
    public void Play(bool forward = true)
    {
        mDirection = forward ? 1f : -1f;
        if (forward && mFactor >= 1f) mFactor = 0f;
        else if (!forward && mFactor <= 0f) mFactor = 1f;
        mDelayLeft = delay;
        enabled = true;
    }

    // Back to the start of the current direction.
    public void Reset()
    {
        mFactor = mDirection < 0f ? 1f : 0f;
        mDelayLeft = delay;
        Sample(mFactor, false);
    }

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mFactor = 0f;
        comp.mDirection = 1f;
        comp.mDelayLeft = comp.delay;
        comp.duration = duration;
        comp.style = Style.Once;
        comp.method = Method.Linear;
        comp.animationCurve = null;
        comp.eventReceiver = null;
        comp.callWhenFinished = null;
        comp.onFinished = null;
        comp.enabled = true;
        return comp;
    }
}
