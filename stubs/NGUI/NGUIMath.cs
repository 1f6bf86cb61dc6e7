// Stand-in for NGUI: NGUIMath, widget bounds and the spring helpers that NGUI's dragging uses.
using UnityEngine;

public static class NGUIMath
{
    // Bounds of every widget under child (itself included), in root's local space.
    public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
    {
        UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>();
        if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
        bool first = true;
        Bounds b = new Bounds(Vector3.zero, Vector3.zero);
        foreach (UIWidget w in widgets)
        {
            Vector3 min, max;
            w.GetLocalCorners(out min, out max);
            Transform t = w.cachedTransform;
            foreach (Vector3 c in new[] { min, max, new Vector3(min.x, max.y, 0f), new Vector3(max.x, min.y, 0f) })
            {
                Vector3 p = root.InverseTransformPoint(t.TransformPoint(c));
                if (first) { b = new Bounds(p, Vector3.zero); first = false; }
                else b.Encapsulate(p);
            }
        }
        return b;
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform trans) { return CalculateRelativeWidgetBounds(trans, trans); }

    // Fraction of the way a spring covers in deltaTime at this strength.
    static float SpringFactor(float strength, float deltaTime) { return 1f - Mathf.Exp(-strength * deltaTime); }

    public static float SpringLerp(float from, float to, float strength, float deltaTime)
    {
        return Mathf.Lerp(from, to, SpringFactor(strength, deltaTime));
    }

    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        return Vector3.Lerp(from, to, SpringFactor(strength, deltaTime));
    }

    // Returns the distance the velocity covers this step and slows it down.
    public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
    {
        Vector3 step = velocity * deltaTime;
        velocity *= 1f - SpringFactor(strength, deltaTime);
        return step;
    }

    public static Rect ConvertToPixels(Rect rect, int width, int height, bool round)
    {
        Rect r = new Rect(rect.xMin * width, rect.yMin * height, rect.width * width, rect.height * height);
        if (round) r = new Rect(Mathf.Round(r.x), Mathf.Round(r.y), Mathf.Round(r.width), Mathf.Round(r.height));
        return r;
    }
}
