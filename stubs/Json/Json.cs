// Stand-in for the global MiniJSON class `Json` that Economy/StoreFrontListener.cs and Economy/HttpRemoteService.cs call without a using: same parser as MiniJSON.Json.
public static class Json
{
    public static object Deserialize(string json)
    {
        return MiniJSON.Json.Deserialize(json);
    }

    public static string Serialize(object obj)
    {
        return MiniJSON.Json.Serialize(obj);
    }
}
