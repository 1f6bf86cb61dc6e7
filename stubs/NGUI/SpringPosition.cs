// Stand-in for NGUI: SpringPosition, moves its transform's local position toward a target like a spring, frame by frame.
using UnityEngine;

public class SpringPosition : IgnoreTimeScale
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    void Update()
    {
        float delta = UpdateRealTimeDelta();
        Transform t = transform;
        t.localPosition = NGUIMath.SpringLerp(t.localPosition, target, strength, delta);
        if ((t.localPosition - target).magnitude < 0.01f)
        {
            t.localPosition = target;
            enabled = false;
            if (onFinished != null) onFinished();
        }
    }

    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPosition sp = go.GetComponent<SpringPosition>();
        if (sp == null) sp = go.AddComponent<SpringPosition>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        if (!sp.enabled) sp.enabled = true;
        return sp;
    }
}
