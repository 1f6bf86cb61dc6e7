using CYRINO.Dravalin;

// A signed-in publisher session: the user's zid on a social network, with its token.
public class LTUserSession
{
    public long Zid;
    public ZDKSNID SnId;
    public string PlayerId;
    public string SessionToken;
}
