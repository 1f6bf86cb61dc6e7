// Stand-in for NGUI: UICamera, the event camera; here it only holds the state the event handlers read (no input is polled).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum ClickNotification { None, Always, BasedOnDelta }

    // One touch or the mouse: where it is, what it pressed and whether a click still counts.
    public class MouseOrTouch
    {
        public Vector2 pos;
        public GameObject current;
        public ClickNotification clickNotification = ClickNotification.Always;
    }

    static readonly List<UICamera> mList = new List<UICamera>();

    public static UICamera current;
    public static Camera currentCamera;
    public static MouseOrTouch currentTouch = new MouseOrTouch();
    public static RaycastHit lastHit;

    public KeyCode submitKey0 = KeyCode.Return;
    public KeyCode submitKey1 = KeyCode.JoystickButton0;

    // The camera of the first event camera.
    public static Camera mainCamera
    {
        get
        {
            foreach (UICamera c in mList)
                if (c != null && c.GetComponent<Camera>() != null) return c.GetComponent<Camera>();
            return null;
        }
    }

    void Awake()
    {
        mList.Add(this);
        if (current == null) current = this;
        if (currentCamera == null) currentCamera = GetComponent<Camera>();
    }

    void OnDestroy()
    {
        mList.Remove(this);
        if (current == this) current = mList.Count > 0 ? mList[0] : null;
        if (currentCamera == GetComponent<Camera>()) currentCamera = mainCamera;
    }
}
