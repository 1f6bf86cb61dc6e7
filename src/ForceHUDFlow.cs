// Tutorial step on a HUD element: the HUD takes its own clicks, so board gestures are held back.
public class ForceHUDFlow : IGestureListener
{
    private static ForceHUDFlow _instance;

    public static ForceHUDFlow Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ForceHUDFlow();
            }
            return _instance;
        }
    }

    public bool HandleGesture(SVGestureEvent gesture)
    {
        return ForcedQuestFlowState.elemType == TargetElementType.HUDElem;
    }
}
