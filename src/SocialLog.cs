// Ids of the social events told to the server log (SocialNet.log).
public static class SocialLog
{
    public static class Event
    {
        public const int TradeRentOrder = 50;
    }
}
