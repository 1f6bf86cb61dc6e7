// Stand-in for the publisher's ZDK client ids: which store build of the game is running.
namespace CYRINO.Dravalin
{
    public enum ZDKClientID
    {
        UNKNOWN = 0,
        IOS = 1,
        ANDROID = 2,
        AMAZON = 3,
    }
}
