using System.Collections.Generic;

namespace CYRINO.Dravalin.GuildsModelV2
{
    // A guild's summary as the guild service describes it.
    public class GuildDataModel
    {
        public string GuildId;
        public string Name;
        public string Description;
        public long? MemberCount;
        public long? LastUpdated;
        public GuildInviteStatus? InviteStatus;
        public Dictionary<string, object> Meta = new Dictionary<string, object>();
        public Dictionary<string, long> Currencies = new Dictionary<string, long>();

        public static GuildDataModel FromDict(Dictionary<string, object> d)
        {
            if (d == null)
            {
                return null;
            }
            GuildDataModel m = new GuildDataModel();
            m.GuildId = d.GetOrDefault<string>("guildId", null);
            m.Name = d.GetOrDefault("name", string.Empty);
            m.Description = d.GetOrDefault("description", string.Empty);
            if (d.ContainsKey("memberCount"))
            {
                m.MemberCount = d.GetOrDefault("memberCount", 0L);
            }
            if (d.ContainsKey("lastUpdated"))
            {
                m.LastUpdated = d.GetOrDefault("lastUpdated", 0L);
            }
            if (d.ContainsKey("inviteStatus"))
            {
                m.InviteStatus = d.GetOrDefault("inviteStatus", GuildInviteStatus.OPEN);
            }
            m.Meta = d.GetDictionary("meta") ?? m.Meta;
            Dictionary<string, object> currencies = d.GetDictionary("currencies");
            if (currencies != null)
            {
                foreach (string key in currencies.Keys)
                {
                    m.Currencies[key] = currencies.GetOrDefault(key, 0L);
                }
            }
            return m;
        }
    }
}
