using System.Collections.Generic;

namespace CYRINO.Dravalin.GuildsModelV2
{
    // A guild with its members.
    public class FullGuildDataModel
    {
        public GuildDataModel Guild;
        public GuildMembersDataModel Members;

        public static FullGuildDataModel FromDict(Dictionary<string, object> d)
        {
            if (d == null)
            {
                return null;
            }
            FullGuildDataModel m = new FullGuildDataModel();
            m.Guild = GuildDataModel.FromDict(d.GetDictionary("guild"));
            m.Members = GuildMembersDataModel.FromDict(d);
            return m;
        }
    }
}
