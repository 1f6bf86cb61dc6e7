namespace CYRINO.Dravalin.GuildsV2
{
    // A guild service answer that carries data (in ResponseContainer.SingleItem when the call succeeded).
    public class CallbackArgs<T> : CallbackArgs
    {
        public ResponseContainer<T> ResponseContainer = new ResponseContainer<T>();
    }
}
