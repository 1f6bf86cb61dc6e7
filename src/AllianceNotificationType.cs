// Private notices an alliance sends to one of its players.
public enum AllianceNotificationType
{
    JoinAccepted,
    JoinDenied,
    Promoted,
    Demoted,
    Kicked,
}
