// How far the player is in the alliance feature (kept in the "AllianceFlowState" flag).
public enum AllianceFlowState
{
    NotStarted,
    RebuiltEmbassy,
}
