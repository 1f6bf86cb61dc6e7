// Stand-in for the publisher's ZDK social-network ids: the networks a ZDK session can be signed in with (only anonymous here).
namespace CYRINO.Dravalin
{
    // Values are those of Economy.Snid where both name the same network; the spellings are aliases the callers use.
    public enum ZDKSNID
    {
        SNID_NONE = 0,
        SNID_FACEBOOK = 1,
        FACEBOOK = SNID_FACEBOOK,
        Facebook = SNID_FACEBOOK,
        ZDKSNID_FACEBOOK = SNID_FACEBOOK,
        SNID_WFN = 22,
        WFN = SNID_WFN,
        WithFriendsNetwork = SNID_WFN,
        SNID_ANONYMOUS = 24,
        SNID_GOOGLE_PLAY = 35,
        GOOGLE_PLAY = SNID_GOOGLE_PLAY,
        SNID_LT = 104,
    }
}
