// Stand-in for NGUI: UIPanel, a widget container with a clipping rectangle that can hold a target inside it.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
    public Vector4 clipRange = Vector4.zero; // centre x, y and size x, y in the panel's local space

    public Transform cachedTransform { get { return transform; } }

    // The panel on this transform or on the nearest parent.
    public static UIPanel Find(Transform trans, bool createIfMissing)
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            UIPanel p = t.GetComponent<UIPanel>();
            if (p != null) return p;
        }
        return createIfMissing && trans != null ? trans.gameObject.AddComponent<UIPanel>() : null;
    }

    // The move that brings the min/max rectangle inside the clip area (centred when it is larger).
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        if (clipping == UIDrawCall.Clipping.None || clipRange.z <= 0f || clipRange.w <= 0f) return Vector3.zero;
        Vector2 cmin = new Vector2(clipRange.x - clipRange.z * 0.5f, clipRange.y - clipRange.w * 0.5f);
        Vector2 cmax = new Vector2(clipRange.x + clipRange.z * 0.5f, clipRange.y + clipRange.w * 0.5f);
        return new Vector3(Axis(min.x, max.x, cmin.x, cmax.x), Axis(min.y, max.y, cmin.y, cmax.y), 0f);
    }

    static float Axis(float min, float max, float cmin, float cmax)
    {
        if (max - min > cmax - cmin)
        {
            // content larger than the clip: keep the clip covered
            if (min > cmin) return cmin - min;
            if (max < cmax) return cmax - max;
            return 0f;
        }
        if (min < cmin) return cmin - min;
        if (max > cmax) return cmax - max;
        return 0f;
    }

    // Moves the target (at once, or with a spring) so that its bounds sit inside the clip area; true if it had to move.
    public bool ConstrainTargetToBounds(Transform target, ref Bounds targetBounds, bool immediate)
    {
        Vector3 offset = CalculateConstrainOffset(targetBounds.min, targetBounds.max);
        if (offset.sqrMagnitude <= 0f) return false;
        if (immediate)
        {
            target.localPosition += offset;
            targetBounds.center += offset;
            SpringPosition sp = target.GetComponent<SpringPosition>();
            if (sp != null) sp.enabled = false;
        }
        else SpringPosition.Begin(target.gameObject, target.localPosition + offset, 13f);
        return true;
    }
}
