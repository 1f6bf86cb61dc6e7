// How much of the alliance feature is open to players.
public enum AllianceLaunchStatus
{
    Hidden,
    ShowComingSoonMessage,
    FeatureComplete,
}
