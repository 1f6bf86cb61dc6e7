using System.Collections.Generic;

namespace CYRINO.Dravalin.GuildsModelV2
{
    // Named values read from a guild (attributes or meta data).
    public class KeyValueDataModel
    {
        public Dictionary<string, object> Data = new Dictionary<string, object>();
    }
}
