// Stand-in for NGUI: UIWidget, the base of labels, sprites and textures (colour, depth, pivot, size); nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    protected Color mColor = Color.white;
    protected Pivot mPivot = Pivot.Center;
    protected int mDepth;

    public Color color { get { return mColor; } set { mColor = value; } }
    public float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Transform cachedTransform { get { return transform; } }

    // Size in local units before the transform's scale (NGUI 2: the scale carries the pixel size).
    public virtual Vector2 relativeSize { get { return Vector2.one; } }

    // Offset of the top-left corner from the pivot, in relativeSize units (x to the left, y from the top).
    public Vector2 pivotOffset
    {
        get
        {
            int p = (int)mPivot;
            return new Vector2(-(p % 3) * 0.5f, (p / 3) * 0.5f);
        }
    }

    public virtual void MakePixelPerfect()
    {
        Transform t = transform;
        Vector3 pos = t.localPosition;
        t.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
        Vector3 s = t.localScale;
        t.localScale = new Vector3(Mathf.Max(1f, Mathf.Round(s.x)), Mathf.Max(1f, Mathf.Round(s.y)), 1f);
    }

    // Corners of the widget in its own local space: min (bottom-left) and max (top-right).
    public void GetLocalCorners(out Vector3 min, out Vector3 max)
    {
        Vector2 size = relativeSize, off = pivotOffset;
        min = new Vector3(off.x * size.x, (off.y - 1f) * size.y, 0f);
        max = new Vector3((off.x + 1f) * size.x, off.y * size.y, 0f);
    }
}
