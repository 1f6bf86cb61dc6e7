namespace CYRINO.Dravalin.GuildsModelV2
{
    // Who may join a guild: anyone (OPEN, which the edit panel calls OPEN_TO_INVITES) or those accepted (CLOSED).
    public enum GuildInviteStatus
    {
        OPEN,
        OPEN_TO_INVITES = OPEN,
        CLOSED,
    }
}
