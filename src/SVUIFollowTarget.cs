// Keeps a UI element over a world object: the target's screen point (plus offsets) on the HUD camera.
using UnityEngine;

public class SVUIFollowTarget : MonoBehaviour
{
    public Transform Target;
    // World offset added to the target's position.
    public Vector3 Offset = Vector3.zero;
    // UI offset upwards, in UI units.
    public float UIOffset;
    // Hide the element while its target is off screen.
    public bool CullingEnabled = true;
    // The element's z on the HUD (0 keeps its own).
    public float DepthSortZ;
    // Destroy the target with this element (for markers made only to be followed).
    public bool DestroyTargetWithSelf;

    public void Start()
    {
        UpdatePosition();
    }

    void LateUpdate()
    {
        UpdatePosition();
    }

    void OnDestroy()
    {
        if (DestroyTargetWithSelf && Target != null)
        {
            Destroy(Target.gameObject);
        }
    }

    public void UpdatePosition()
    {
        if (!enabled || Target == null)
        {
            return;
        }
        Vector3 world = Target.position + Offset;
        Camera worldCam = Camera.main;
        Camera hudCam = SVUIManager.Instance.HudCamera;
        Vector3 pos = world;
        if (worldCam != null && hudCam != null && worldCam != hudCam)
        {
            Vector3 viewport = worldCam.WorldToViewportPoint(world);
            if (CullingEnabled)
            {
                bool visible = viewport.z > 0f && viewport.x >= 0f && viewport.x <= 1f && viewport.y >= 0f && viewport.y <= 1f;
                SetVisible(visible);
            }
            viewport.z = 0f;
            pos = hudCam.ViewportToWorldPoint(viewport);
            pos.y += UIOffset * hudCam.orthographicSize * 2f / SVUIManager.Instance.FullScreenDimensions.y;
        }
        pos.z = DepthSortZ != 0f ? DepthSortZ : transform.position.z;
        transform.position = pos;
    }

    private void SetVisible(bool visible)
    {
        foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
        {
            w.enabled = visible;
        }
    }
}
