using System.Collections.Generic;

namespace CYRINO.Dravalin.GuildsModelV2
{
    // The members of a guild.
    public class GuildMembersDataModel
    {
        public List<GuildUserDataModel> Members = new List<GuildUserDataModel>();

        public static GuildMembersDataModel FromDict(Dictionary<string, object> d)
        {
            GuildMembersDataModel m = new GuildMembersDataModel();
            m.Members = GuildUserDataModel.ListFrom(d, "members");
            return m;
        }
    }
}
