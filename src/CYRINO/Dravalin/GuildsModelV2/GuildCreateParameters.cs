using System.Collections.Generic;

namespace CYRINO.Dravalin.GuildsModelV2
{
    // What a new guild starts with.
    public class GuildCreateParameters
    {
        public string Name;
        public string Description;
        public Dictionary<string, object> Meta = new Dictionary<string, object>();
        public GuildInviteStatus InviteStatus = GuildInviteStatus.OPEN;

        public GuildCreateParameters(string name, string description)
        {
            Name = name;
            Description = description;
        }
    }
}
