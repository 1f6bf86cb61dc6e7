namespace CYRINO.Dravalin.ZMiniJSON
{
    // The publisher's copy of the MiniJSON parser: the same trees (Dictionary<string, object>, List<object>,
    // long, double, string, bool, null) and the same text as MiniJSON.Json.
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
}
