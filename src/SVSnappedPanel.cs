// On a scroll panel's hit zone: keeps one item centred in the panel ("snapped") and tells the engine hub which one.
using UnityEngine;

public class SVSnappedPanel : MonoBehaviour
{
    // Keep the snapped item within the panel's ends.
    public bool TargetClampingEnabled = true;
    // A tap on an item snaps to it.
    public bool ClickToFocus = true;
    // Room kept below the last item, in UI units.
    public float BottomEdgeOffset;

    private Transform _selected;
    private UIDraggablePanel _panel;

    private UIDraggablePanel Panel
    {
        get
        {
            if (_panel == null)
            {
                UIDragPanelContents contents = GetComponent<UIDragPanelContents>();
                _panel = contents != null && contents.draggablePanel != null ? contents.draggablePanel : NGUITools.FindInParents<UIDraggablePanel>(gameObject);
                if (_panel == null)
                {
                    _panel = GetComponentInChildren<UIDraggablePanel>();
                }
                if (_panel != null)
                {
                    _panel.onDragFinished += SnapToNearest;
                }
            }
            return _panel;
        }
    }

    public Transform SelectedItem
    {
        get { return _selected; }
        set
        {
            _selected = value;
            if (value != null && enabled)
            {
                CenterOn(value);
            }
        }
    }

    private void CenterOn(Transform item)
    {
        UIDraggablePanel panel = Panel;
        if (panel == null)
        {
            SVEngineNotifications.RaisePanelSnapped(gameObject, item.gameObject);
            return;
        }
        UIPanel clip = panel.GetComponent<UIPanel>();
        Vector3 itemLocal = panel.transform.InverseTransformPoint(item.position);
        Vector3 center = clip != null ? new Vector3(clip.clipRange.x, clip.clipRange.y - BottomEdgeOffset * 0.5f, 0f) : Vector3.zero;
        Vector3 offset = center - itemLocal;
        offset.z = 0f;
        if (!panel.restrictHorizontally) offset.x = 0f;
        if (!panel.restrictVertically) offset.y = 0f;
        if (TargetClampingEnabled && clip != null && clip.clipping != UIDrawCall.Clipping.None)
        {
            // the contents keep covering the clip area
            Bounds b = panel.bounds;
            Vector4 cr = clip.clipRange;
            float left = cr.x - cr.z * 0.5f, right = cr.x + cr.z * 0.5f, top = cr.y + cr.w * 0.5f, bottom = cr.y - cr.w * 0.5f;
            if (b.size.x > cr.z) offset.x = Mathf.Clamp(offset.x, right - b.max.x, left - b.min.x);
            if (b.size.y > cr.w) offset.y = Mathf.Clamp(offset.y, top - b.max.y, bottom - b.min.y);
        }
        panel.MoveRelative(offset);
        SVEngineNotifications.RaisePanelSnapped(panel.gameObject, item.gameObject);
    }

    // After a drag: the item nearest the panel's centre becomes the snapped one.
    private void SnapToNearest()
    {
        UIDraggablePanel panel = Panel;
        if (panel == null || !enabled)
        {
            return;
        }
        UIPanel clip = panel.GetComponent<UIPanel>();
        Vector3 center = clip != null ? new Vector3(clip.clipRange.x, clip.clipRange.y, 0f) : Vector3.zero;
        Transform parent = _selected != null ? _selected.parent : panel.transform;
        Transform nearest = null;
        float best = float.MaxValue;
        for (int i = 0; parent != null && i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (!child.gameObject.activeInHierarchy)
            {
                continue;
            }
            float d = (panel.transform.InverseTransformPoint(child.position) - center).sqrMagnitude;
            if (d < best)
            {
                best = d;
                nearest = child;
            }
        }
        if (nearest != null)
        {
            SelectedItem = nearest;
        }
    }

    void OnClick()
    {
        if (ClickToFocus && UICamera.currentTouch != null && UICamera.currentTouch.current != null)
        {
            Transform t = UICamera.currentTouch.current.transform;
            Transform parent = _selected != null ? _selected.parent : null;
            while (t != null && parent != null && t.parent != parent)
            {
                t = t.parent;
            }
            if (t != null && parent != null)
            {
                SelectedItem = t;
            }
        }
    }
}
