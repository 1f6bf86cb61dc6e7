using UnityEngine;

// One line of a private, world or family chat list: the speaker's head and name, and the text (or a red packet).
public class ChatItemScript : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel contentLabel;
    public UILabel timeLabel;
    public UISprite headIcon;
    public GameObject selfBackground;
    public GameObject otherBackground;
    public GameObject redPacketObj;

    public ChatMsgData chatMsgData;
    public ChatMsgContent content;

    public void Setup(ChatMsgData cmd, int index, GameObject scrollableHitZone)
    {
        chatMsgData = cmd;
        content = cmd.msgs[index];
        bool self = content.srcUserId == SocialNet.UserID;
        if (nameLabel != null)
        {
            nameLabel.text = self ? GameRegister.getPlayerName() : cmd.name;
        }
        bool redPacket = content.type == ChatManager.CHAT_TYPE_RED_PACKET;
        if (contentLabel != null)
        {
            contentLabel.text = redPacket ? string.Format("红包 {0}", content.content) : content.content;
        }
        if (timeLabel != null)
        {
            timeLabel.text = content.time;
        }
        if (redPacketObj != null)
        {
            redPacketObj.SetActive(redPacket);
        }
        if (selfBackground != null)
        {
            selfBackground.SetActive(self);
        }
        if (otherBackground != null)
        {
            otherBackground.SetActive(!self);
        }
        if (headIcon != null)
        {
            if (self)
            {
                MarketIconManager.SetUserIcon(headIcon);
            }
            else
            {
                MarketIconManager.SetUserIcon(cmd.face, headIcon);
            }
        }
        if (scrollableHitZone != null)
        {
            UIForwardEvents forward = gameObject.AddComponent<UIForwardEvents>();
            forward.onDrag = true;
            forward.onPress = true;
            forward.target = scrollableHitZone;
        }
    }
}
