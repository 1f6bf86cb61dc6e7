namespace CYRINO.Dravalin.GuildsModelV2
{
    // The object a create call made.
    public class CreatedObject<T>
    {
        public T Object;
    }
}
