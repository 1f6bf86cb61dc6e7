// Stand-in for NGUI: IgnoreTimeScale, a behaviour that measures real time between its updates.
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
    float mRealTime = -1f;
    float mRealDelta;

    // Real seconds between the last two calls of UpdateRealTimeDelta.
    public float realTimeDelta { get { return mRealDelta; } }

    // Time spent disabled does not count.
    void OnEnable() { UpdateRealTimeDelta(); }

    protected float UpdateRealTimeDelta()
    {
        float now = Time.realtimeSinceStartup;
        mRealDelta = mRealTime < 0f ? 0f : Mathf.Clamp(now - mRealTime, 0f, 1f);
        mRealTime = now;
        return mRealDelta;
    }
}
