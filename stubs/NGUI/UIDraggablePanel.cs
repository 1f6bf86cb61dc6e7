// Stand-in for NGUI: UIDraggablePanel, a clipped panel whose contents are dragged and reset within the clip area.
using System;
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIDraggablePanel : MonoBehaviour
{
    public delegate void OnDragFinished();

    public bool restrictHorizontally = true;  // the contents may move along x
    public bool restrictVertically = true;    // the contents may move along y
    public bool restrictWithinPanel = true;
    public OnDragFinished onDragFinished;
    public Action<bool> onDragEvent;          // true when a drag starts, false when it ends

    UIPanel mPanel;
    Bounds mBounds;
    bool mBoundsDirty = true;
    bool mPressed;

    UIPanel panel { get { if (mPanel == null) mPanel = UIPanel.Find(transform, true); return mPanel; } }

    // Bounds of the contents in the panel's local space.
    public Bounds bounds
    {
        get
        {
            if (mBoundsDirty) { mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform); mBoundsDirty = false; }
            return mBounds;
        }
    }

    public void UpdateScrollbars(bool recalculateBounds) { if (recalculateBounds) mBoundsDirty = true; }

    // Puts the contents at the top-left of the clip area.
    public void ResetPosition()
    {
        mBoundsDirty = true;
        SetDragAmount(0f, 0f, false);
    }

    // 0..1 along each axis: 0 shows the left/top end of the contents, 1 the right/bottom end.
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        Bounds b = bounds;
        Vector4 cr = panel.clipRange;
        if (panel.clipping == UIDrawCall.Clipping.None || b.size == Vector3.zero) return;
        float left = cr.x - cr.z * 0.5f, right = cr.x + cr.z * 0.5f, top = cr.y + cr.w * 0.5f, bottom = cr.y - cr.w * 0.5f;
        x = Mathf.Clamp01(x);
        y = Mathf.Clamp01(y);
        Vector3 offset = Vector3.zero;
        if (restrictHorizontally) offset.x = Mathf.Lerp(left - b.min.x, right - b.max.x, b.size.x > cr.z ? x : 0f);
        if (restrictVertically) offset.y = Mathf.Lerp(top - b.max.y, bottom - b.min.y, b.size.y > cr.w ? y : 0f);
        MoveRelative(offset);
    }

    // Moves the panel and the clip area the other way, so the contents slide under a fixed window.
    public void MoveRelative(Vector3 offset)
    {
        transform.localPosition += offset;
        Vector4 cr = panel.clipRange;
        cr.x -= offset.x;
        cr.y -= offset.y;
        panel.clipRange = cr;
    }

    // Press from UIDragPanelContents: a release ends the drag and springs the contents back inside.
    public void Press(bool pressed)
    {
        if (!enabled || mPressed == pressed) return;
        mPressed = pressed;
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
        if (onDragEvent != null) onDragEvent(pressed);
        if (pressed) return;
        if (restrictWithinPanel)
        {
            Bounds b = bounds;
            Vector3 c = panel.CalculateConstrainOffset(b.min, b.max);
            if (c != Vector3.zero) SpringPanel.Begin(gameObject, transform.localPosition + c, 13f);
        }
        if (onDragFinished != null) onDragFinished();
    }

    // Drag from UIDragPanelContents, in the panel's local units.
    public void Drag(Vector2 delta)
    {
        if (!enabled) return;
        if (!mPressed) Press(true);
        MoveRelative(new Vector3(restrictHorizontally ? delta.x : 0f, restrictVertically ? delta.y : 0f, 0f));
    }
}
