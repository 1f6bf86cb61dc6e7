using System.Collections.Generic;

namespace CYRINO.Dravalin.GuildsModelV2
{
    // The player's guild memberships.
    public class PlayerDataModel
    {
        public List<GuildMembershipDataModel> Guilds = new List<GuildMembershipDataModel>();

        public static PlayerDataModel FromDict(Dictionary<string, object> d)
        {
            PlayerDataModel m = new PlayerDataModel();
            List<Dictionary<string, object>> guilds = d.GetList("guilds");
            if (guilds != null)
            {
                foreach (Dictionary<string, object> g in guilds)
                {
                    GuildMembershipDataModel gm = new GuildMembershipDataModel();
                    gm.GuildId = g.GetOrDefault<string>("guildId", null);
                    gm.Roles = g.GetList<string>("roles") ?? gm.Roles;
                    m.Guilds.Add(gm);
                }
            }
            return m;
        }
    }
}
