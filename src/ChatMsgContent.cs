// One line of a chat: who said it, its kind (normal or red packet), when, the text, whether its red packet was opened and whether it was translated.
public class ChatMsgContent
{
    public ulong srcUserId;
    public int type;
    public string time = string.Empty;
    public string content = string.Empty;
    public int redPacketOpen;
    public bool translated;
}
