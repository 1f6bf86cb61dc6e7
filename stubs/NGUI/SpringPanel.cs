// Stand-in for NGUI: SpringPanel, moves a clipped panel toward a target position over frames, shifting its clip area with it.
using UnityEngine;

public class SpringPanel : IgnoreTimeScale
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    void Update()
    {
        float delta = UpdateRealTimeDelta();
        Transform t = transform;
        Vector3 before = t.localPosition;
        Vector3 after = NGUIMath.SpringLerp(before, target, strength, delta);
        bool done = (after - target).magnitude < 0.01f;
        if (done) after = target;
        Shift(after - before);
        if (done)
        {
            enabled = false;
            if (onFinished != null) onFinished();
        }
    }

    // Moves the panel and the opposite way its clip area, so the clip stays where it is on screen.
    void Shift(Vector3 offset)
    {
        transform.localPosition += offset;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            Vector4 cr = panel.clipRange;
            cr.x -= offset.x;
            cr.y -= offset.y;
            panel.clipRange = cr;
        }
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        if (!sp.enabled) sp.enabled = true;
        return sp;
    }
}
