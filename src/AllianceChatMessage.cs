using System.Collections.Generic;

// A notice posted in the alliance chat by the game (a player joined, a player was kicked).
public class AllianceChatMessage
{
    public const string kTypeKey = "allianceChatType";
    public const string kKickedNameKey = "kickedName";
    public const string kSenderNameKey = "senderName";

    public readonly string Type;
    public string KickedName;

    public AllianceChatMessage(string type)
    {
        Type = type;
    }

    public string Text
    {
        get { return "AllianceChat_" + Type; }
    }

    public Dictionary<string, object> Meta
    {
        get
        {
            Dictionary<string, object> meta = new Dictionary<string, object>();
            meta[kTypeKey] = Type;
            meta[kSenderNameKey] = GameRegister.getPlayerName();
            if (KickedName != null)
            {
                meta[kKickedNameKey] = KickedName;
            }
            return meta;
        }
    }
}
