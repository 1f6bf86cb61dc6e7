// Last tutorial listener: a gesture that no earlier listener took is not the one asked for, so it is held back.
public class InvalidTargetFlow : IGestureListener
{
    private static InvalidTargetFlow _instance;

    public static InvalidTargetFlow Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new InvalidTargetFlow();
            }
            return _instance;
        }
    }

    public bool HandleGesture(SVGestureEvent gesture)
    {
        return ForcedQuestFlowState.elemType != TargetElementType.Any;
    }
}
