namespace CYRINO.Dravalin.GuildsV2
{
    // Outcome of a guild service call; the service's clients spell success and failure in several ways.
    public enum Result
    {
        SUCCESS = 0,
        Success = 0,
        OK = 0,
        FAIL = 1,
        Failure = 1,
        ServerUnavailable = 2,
    }
}
