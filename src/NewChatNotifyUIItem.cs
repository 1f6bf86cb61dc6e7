using UnityEngine;

// A system notice in the chat dialog: who it is from and its text (the notice content's "|" fields).
public class NewChatNotifyUIItem : MonoBehaviour
{
    public UILabel NameText;
    public UILabel MessageText;
    public FmMessage message;

    public void Setup(FmMessage fmsg)
    {
        message = fmsg;
        string[] fields = (fmsg.content ?? string.Empty).Split('|');
        if (NameText != null)
        {
            NameText.text = fields[0];
        }
        if (MessageText != null)
        {
            MessageText.text = fields.Length > 1 ? string.Join(" ", fields, 1, fields.Length - 1) : fields[0];
        }
    }
}
