using System.Collections.Generic;

namespace CYRINO.Dravalin.GuildsModelV2
{
    // A player inside a guild (member, or one asking to join) and the roles they hold there.
    public class GuildUserDataModel
    {
        public string PlayerId;
        public List<string> Roles = new List<string>();

        public static GuildUserDataModel FromDict(Dictionary<string, object> d)
        {
            GuildUserDataModel m = new GuildUserDataModel();
            m.PlayerId = d.GetOrDefault("playerId", string.Empty);
            m.Roles = d.GetList<string>("roles") ?? m.Roles;
            return m;
        }

        public static List<GuildUserDataModel> ListFrom(Dictionary<string, object> d, string key)
        {
            List<GuildUserDataModel> list = new List<GuildUserDataModel>();
            List<Dictionary<string, object>> items = d.GetList(key);
            if (items != null)
            {
                foreach (Dictionary<string, object> item in items)
                {
                    if (item != null)
                    {
                        list.Add(FromDict(item));
                    }
                }
            }
            return list;
        }
    }
}
