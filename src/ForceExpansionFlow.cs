// Tutorial step on a land plot: a tap opens the plot's purchase toaster; buying the plot satisfies the step.
public class ForceExpansionFlow : IGestureListener
{
    private static ForceExpansionFlow _instance;

    public static ForceExpansionFlow Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ForceExpansionFlow();
            }
            return _instance;
        }
    }

    public bool HandleGesture(SVGestureEvent gesture)
    {
        if (ForcedQuestFlowState.elemType != TargetElementType.LandExpansion)
        {
            return false;
        }
        LandExpansionManager manager = LandExpansionManager.Instance;
        if (gesture is SVTapEvent && manager != null)
        {
            manager.OnTapWorld(manager.GetLandExpansion(ForcedQuestFlowState.validElement));
        }
        return true;
    }

    public void LandExpansionCallback(string id, string action)
    {
        if (id != ForcedQuestFlowState.validElement || action != "completed")
        {
            return;
        }
        SVGameNotifications.LandExpansion -= LandExpansionCallback;
        if (ForcedQuestFlowState.Instance != null)
        {
            ForcedQuestFlowState.Instance.ActionSatisfied();
        }
    }
}
