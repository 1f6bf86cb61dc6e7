using UnityEngine;

// Keeps the pick window that is open; a finished tap outside it closes it and is used up.
public class PickWindowManager : MonoBehaviour, IGestureListener
{
    private static PickWindowManager instance;

    // The UI object the pick windows are shown in.
    public GameObject pickUIElement;

    private PickWindow current;

    public static PickWindowManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("PickWindowManager").AddComponent<PickWindowManager>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        if (pickUIElement == null)
        {
            pickUIElement = gameObject;
        }
    }

    public PickWindow currentWindow()
    {
        return current != null && current.gameObject.activeInHierarchy ? current : null;
    }

    public void SetCurrent(PickWindow window)
    {
        current = window;
    }

    public void ClearCurrent(PickWindow window)
    {
        if (current == window)
        {
            current = null;
        }
    }

    public bool HandleGesture(SVGestureEvent gesture)
    {
        PickWindow open = currentWindow();
        if (open == null || gesture == null || gesture.Phase != GesturePhase.GE_END)
        {
            return false;
        }
        if (gesture.Selection != null && gesture.Selection.transform.IsChildOf(open.transform))
        {
            return false;
        }
        open.Close();
        return true;
    }
}
