using CYRINO.Dravalin.GuildsV2;

// An alliance outcome decided by the client itself (throttled refresh, offline, not a leader) rather than by the service.
public class AllianceProgrammaticResultArgs : CallbackArgs
{
    public AllianceProgrammaticResultArgs(Result result, ResultCode code)
        : base(result, code, code.ToString())
    {
    }
}
