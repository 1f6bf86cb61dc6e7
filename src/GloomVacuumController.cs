// The gloom vacuum tool: while its tool UI is out, a drag over the board cleans and ends the interaction.
using UnityEngine;

public class GloomVacuumController : IGestureListener
{
    public delegate void EndInteractionCallbackHandler(bool success);

    private static GloomVacuumController _instance;

    public EndInteractionCallbackHandler EndInteractionCallback;

    // The tool UI while the vacuum is in use (null otherwise).
    public GameObject toolUIElement;

    public static GloomVacuumController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GloomVacuumController();
            }
            return _instance;
        }
    }

    public void EnterInteractionMode(GameObject toolUI)
    {
        toolUIElement = toolUI;
    }

    public void EndInteractionMode(bool success)
    {
        toolUIElement = null;
        if (EndInteractionCallback != null)
        {
            EndInteractionCallback(success);
        }
    }

    public bool HandleGesture(SVGestureEvent gesture)
    {
        if (toolUIElement == null || gesture == null)
        {
            return false;
        }
        if (gesture.Phase == GesturePhase.GE_END)
        {
            EndInteractionMode(gesture.Selection != null);
        }
        return true;
    }
}
