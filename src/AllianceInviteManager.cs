using System;
using System.Collections.Generic;

// Invitations into the player's alliance, sent to another player's alliance inbox.
public static class AllianceInviteManager
{
    public static readonly SVPrivateMessenger InviteMessenger = new SVPrivateMessenger(
        "AllianceInvites_{0}",
        SVPrivateMessenger.FetchHistoryMode.HistoryFromServer,
        () => SVGameManager.PlayerID == 0L ? null : SVGameManager.PlayerID.ToString());

    // An invitation: which alliance, from whom.
    public class Invite
    {
        public string GuildId;
        public string AllianceName;
        public string AllianceBanner;
        public string SenderName;
        public bool SenderIsLeader;

        public Invite(AllianceInfo alliance)
        {
            GuildId = alliance.Id;
            AllianceName = alliance.Name;
            AllianceBanner = alliance.BannerIcon;
            SenderName = SocialManager.Instance.AnonymousPlayerName;
            SenderIsLeader = alliance.LocalPlayerIsLeader;
        }

        // The keys AllianceInfo reads an invitation with.
        public Dictionary<string, object> ToJson()
        {
            return new Dictionary<string, object>
            {
                { "guildId", GuildId }, { "allianceName", AllianceName }, { "allianceBanner", AllianceBanner },
                { "senderName", SenderName }, { "senderIsLeader", SenderIsLeader },
            };
        }
    }

    // Sends the invitation to a player ("snid:userid" or a player id); the callback gets null or an error message.
    public static void SendInvite(string decoratedUserId, Invite invite, Action<string> callback)
    {
        string playerId = decoratedUserId.Substring(decoratedUserId.IndexOf(':') + 1);
        if (string.IsNullOrEmpty(playerId))
        {
            callback("no player");
            return;
        }
        InviteMessenger.SendMessageTo(playerId, "AllianceInvite", invite.ToJson(), ok =>
        {
            if (callback != null)
            {
                callback(ok ? null : "sending the invitation failed");
            }
        });
    }
}
