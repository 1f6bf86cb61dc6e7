// The alliance flow states as the castle keep names them.
public static class FlowState
{
    public const AllianceFlowState Idle = AllianceFlowState.NotStarted;
}
