/*
 * Extension methods that spring a draggable panel so that a world point, or a transform's
 * position, moves to the centre of the panel's clip area, without scrolling past the content
 * bounds.
 */
using UnityEngine;

public static class UIDragPanelHelper{

    public static void SpringPanelItemCenter(this UIDraggablePanel dragPanel, Transform item, float strength = 10f, bool safe = true)
    {
        SpringPanelItemCenter(dragPanel, item.position, strength, safe);
    }
    public static void SpringPanelItemCenter(this  UIDraggablePanel dragPanel, Vector3 targetWorldPos, float strength = 10f, bool safe = true)
    {
        // With safe set, a panel that is inactive in the hierarchy is left as it is.
        if (safe == true)
            if (!dragPanel.gameObject.activeInHierarchy) return;

        UIPanel panel = dragPanel.GetComponent<UIPanel>();
        Bounds b = dragPanel.bounds;

        // This is the offset from the target, in panel local space, to the clip centre. For
        // example, a clip centre of (0,0) and a target at (120,-40) gives (-120,40). The next line
        // keeps x only when restrictHorizontally is true and y only when restrictVertically is
        // true.
        Vector3 vector = new Vector3(panel.clipRange.x, panel.clipRange.y, 0f) - panel.transform.InverseTransformPoint(targetWorldPos);
        vector = new Vector3(vector.x * (dragPanel.restrictHorizontally ? 1 : 0), vector.y * (dragPanel.restrictVertically ? 1 : 0), 0);       
        Vector3 newPosition = vector + panel.transform.localPosition;

        // Shifting the bounds by the same offset lets CalculateConstrainOffset report how far the
        // moved content would overshoot the clip edges. Adding that correction makes the spring
        // stop at the edge instead.
        b.center = b.center + vector;
        Vector3 vector2 = panel.CalculateConstrainOffset(b.min, b.max);
        vector2 = new Vector3(vector2.x * (dragPanel.restrictHorizontally ? 1 : 0), vector2.y * (dragPanel.restrictVertically ? 1 : 0), 0);
        newPosition += vector2;

        SpringPanel.Begin(panel.gameObject, newPosition, strength);  
    }
}
