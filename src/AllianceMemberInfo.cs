using System.Collections.Generic;
using CYRINO.Dravalin.GuildsModelV2;

// A member of an alliance (or a player asking to join): their id, roles, alliance standing and friend summary.
public class AllianceMemberInfo
{
    public string GuildId;
    public string Id;
    public List<string> Roles;
    public long Stars;
    public long KnightsDonated;
    public long PlayersThatLikeMe;
    public Friend FriendInfo;

    public AllianceMemberInfo(string guildId, GuildUserDataModel user)
    {
        GuildId = guildId;
        Id = user.PlayerId;
        Roles = user.Roles;
    }
}
