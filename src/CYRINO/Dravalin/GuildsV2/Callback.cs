namespace CYRINO.Dravalin.GuildsV2
{
    // Called with the answer of a guild service call.
    public delegate void Callback<T>(CallbackArgs<T> args);
}
