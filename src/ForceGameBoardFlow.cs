// Tutorial step on the game board: the asked gesture (drag, pinch...) passes to the camera and satisfies the step; others are held back.
public class ForceGameBoardFlow : IGestureListener
{
    private static ForceGameBoardFlow _instance;

    public static ForceGameBoardFlow Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ForceGameBoardFlow();
            }
            return _instance;
        }
    }

    public bool HandleGesture(SVGestureEvent gesture)
    {
        if (ForcedQuestFlowState.elemType != TargetElementType.GameBoard)
        {
            return false;
        }
        if (!ForcedQuestFlowState.gestureMatch(gesture))
        {
            return true;
        }
        if (ForcedQuestFlowState.gestureDurationValid(gesture) && ForcedQuestFlowState.Instance != null)
        {
            ForcedQuestFlowState.Instance.ActionSatisfied();
        }
        return false;
    }
}
