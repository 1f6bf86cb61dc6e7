using System.Collections.Generic;

namespace CYRINO.Dravalin.GuildsModelV2
{
    // A guild the player belongs to, with the player's roles there (CREATOR, LEADER, MEMBER).
    public class GuildMembershipDataModel
    {
        public string GuildId;
        public List<string> Roles = new List<string>();
    }
}
