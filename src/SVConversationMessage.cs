using System.Collections.Generic;

// One message of a conversation on the publisher's conversation service.
public class SVConversationMessage
{
    public long MessageID;
    public string FromZid = string.Empty;
    public string Text = string.Empty;
    public long Time;
    public Dictionary<string, object> Meta = new Dictionary<string, object>();

    public static SVConversationMessage FromDict(Dictionary<string, object> d)
    {
        SVConversationMessage m = new SVConversationMessage();
        m.MessageID = d.GetOrDefault("id", 0L);
        m.FromZid = d.GetOrDefault("from", string.Empty);
        m.Text = d.GetOrDefault("text", string.Empty);
        m.Time = d.GetOrDefault("time", 0L);
        m.Meta = d.GetDictionary("meta") ?? m.Meta;
        return m;
    }
}
