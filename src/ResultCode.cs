// Why an alliance (guild service) call ended as it did; the name keys the error text "AllianceError_<code>".
public enum ResultCode
{
    NONE,
    TIMEOUT,
    SERVER_SERVICE_UNAVAILABLE,
    CLIENT_CLIENT_ERROR,
    NotInGuild,
    GUILD_NAME_TAKEN,
}
