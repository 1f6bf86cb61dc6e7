// Tutorial step without a target: every gesture on the board is held back.
public class NoTargetFlow : IGestureListener
{
    private static NoTargetFlow _instance;

    public static NoTargetFlow Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new NoTargetFlow();
            }
            return _instance;
        }
    }

    public bool HandleGesture(SVGestureEvent gesture)
    {
        return ForcedQuestFlowState.elemType == TargetElementType.None;
    }
}
