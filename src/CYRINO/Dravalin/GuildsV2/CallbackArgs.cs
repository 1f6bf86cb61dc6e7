namespace CYRINO.Dravalin.GuildsV2
{
    // What a guild service call answered: the outcome, the error code and the server's message.
    public class CallbackArgs
    {
        public Result Result;
        public ResultCode ResponseCodeAsEnum;
        public string ResponseMessage;

        public CallbackArgs()
        {
        }

        public CallbackArgs(Result result, ResultCode code, string message)
        {
            Result = result;
            ResponseCodeAsEnum = code;
            ResponseMessage = message;
        }
    }
}
