namespace CYRINO.Dravalin.GuildsV2
{
    // The data of a guild service answer.
    public class ResponseContainer<T>
    {
        public T SingleItem;
    }
}
