namespace CYRINO.Dravalin.GuildsModelV2
{
    // Who may join a guild: anyone (OPEN), on request (OPEN_TO_INVITES), or no one (CLOSED).
    public enum GuildInviteStatus
    {
        OPEN,
        OPEN_TO_INVITES,
        CLOSED,
    }
}
