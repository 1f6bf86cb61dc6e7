using System.Collections.Generic;

namespace CYRINO.Dravalin.GuildsModelV2
{
    // The players asking to join a guild (or invited to it).
    public class GuildPendingUsersDataModel
    {
        public List<GuildUserDataModel> Users = new List<GuildUserDataModel>();

        public static GuildPendingUsersDataModel FromDict(Dictionary<string, object> d)
        {
            GuildPendingUsersDataModel m = new GuildPendingUsersDataModel();
            m.Users = GuildUserDataModel.ListFrom(d, "users");
            return m;
        }
    }
}
