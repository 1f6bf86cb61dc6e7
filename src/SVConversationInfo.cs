using System;
using System.Collections.Generic;
using System.Linq;

// A conversation (alliance chat, a player's notice inbox) on the publisher's conversation service, reached through
// DAPI "Conversations.<op>"; keeps the messages fetched, hides those of blocked senders, remembers what was read.
public class SVConversationInfo
{
    private static readonly Dictionary<string, SVConversationInfo> conversations = new Dictionary<string, SVConversationInfo>();
    private static readonly HashSet<string> hiddenSenders = new HashSet<string>();

    public readonly string ConversationId;
    public readonly List<SVConversationMessage> Messages = new List<SVConversationMessage>();
    public long MarkedReadMessageID;

    private SVConversationInfo(string id)
    {
        ConversationId = id;
    }

    public static SVConversationInfo Get(string conversationId)
    {
        SVConversationInfo conv;
        if (!conversations.TryGetValue(conversationId, out conv))
        {
            conv = new SVConversationInfo(conversationId);
            conversations[conversationId] = conv;
        }
        return conv;
    }

    public long LastMessageID
    {
        get { return Messages.Count == 0 ? 0 : Messages[Messages.Count - 1].MessageID; }
    }

    public IEnumerable<SVConversationMessage> VisibleMessages
    {
        get { return Messages.Where(m => !hiddenSenders.Contains(m.FromZid)); }
    }

    public void SendMessage(string text, Dictionary<string, object> meta, Action<bool> callback = null)
    {
        Dictionary<string, object> args = new Dictionary<string, object>
        {
            { "conversationId", ConversationId }, { "text", text ?? string.Empty }, { "meta", meta ?? new Dictionary<string, object>() },
        };
        DapiClientV2.Singleton.CallImmediate("Conversations.send", args, r =>
        {
            if (callback != null)
            {
                callback(!r.Error);
            }
        });
    }

    // Fetches the messages after the last one known; the callback gets the new ones from senders not hidden.
    public void FetchNewMessages(Action<List<SVConversationMessage>> callback)
    {
        Dictionary<string, object> args = new Dictionary<string, object> { { "conversationId", ConversationId }, { "afterId", LastMessageID } };
        DapiClientV2.Singleton.CallImmediate("Conversations.get", args, r =>
        {
            List<SVConversationMessage> fresh = new List<SVConversationMessage>();
            List<Dictionary<string, object>> list = r.Error || r.Data == null ? null : r.Data.GetDictionary("data").GetList("messages");
            if (list != null)
            {
                foreach (Dictionary<string, object> d in list)
                {
                    SVConversationMessage m = SVConversationMessage.FromDict(d);
                    if (m.MessageID > LastMessageID)
                    {
                        Messages.Add(m);
                        if (!hiddenSenders.Contains(m.FromZid))
                        {
                            fresh.Add(m);
                        }
                    }
                }
            }
            if (callback != null)
            {
                callback(fresh);
            }
        });
    }

    public void SetMarkedReadMessageID(long messageId)
    {
        MarkedReadMessageID = Math.Max(MarkedReadMessageID, messageId);
    }

    public void HideMessagesByTheSender(string zid, Action<bool> callWhenDone)
    {
        hiddenSenders.Add(zid);
        if (callWhenDone != null)
        {
            callWhenDone(true);
        }
    }

    public void UnhideMessagesByTheSender(string zid, Action<bool> callWhenDone)
    {
        bool removed = hiddenSenders.Remove(zid);
        if (callWhenDone != null)
        {
            callWhenDone(removed);
        }
    }

    // Reports an offensive message to customer service.
    public void ReportMessage(SVConversationMessage message, string reason, Action<bool> callWhenDone)
    {
        AllianceContextMenus.MakeCSReport(message.FromZid, "conversations",
            string.Format("Message {0} in {1}: {2} ({3})", message.MessageID, ConversationId, message.Text, reason), callWhenDone);
    }
}
