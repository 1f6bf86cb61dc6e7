using System;
using System.Collections.Generic;

// Private notices between players: each player's inbox is the conversation named by the format and their id.
// Update polls the own inbox now and then; Cursor hands out the notices not read yet.
public class SVPrivateMessenger
{
    public enum FetchHistoryMode
    {
        NewMessagesOnly,
        HistoryFromServer,
    }

    // The notices fetched and not handed out yet.
    public class MessageCursor
    {
        private readonly List<SVConversationMessage> pending = new List<SVConversationMessage>();

        public IEnumerable<SVConversationMessage> NextMessages
        {
            get
            {
                List<SVConversationMessage> next = new List<SVConversationMessage>(pending);
                pending.Clear();
                return next;
            }
        }

        public void Add(IEnumerable<SVConversationMessage> messages)
        {
            pending.AddRange(messages);
        }
    }

    private const float kPollSeconds = 10f;

    private readonly string format;
    private readonly FetchHistoryMode mode;
    private readonly Func<string> keyGetter;
    private float nextPoll;
    private bool fetching;

    public SVConversationInfo Conversation { get; private set; }
    public MessageCursor Cursor { get; private set; }

    public SVPrivateMessenger(string format, FetchHistoryMode mode, Func<string> keyGetter)
    {
        this.format = format;
        this.mode = mode;
        this.keyGetter = keyGetter;
    }

    public void Update()
    {
        string key = keyGetter();
        if (string.IsNullOrEmpty(key))
        {
            return;
        }
        string id = string.Format(format, key);
        if (Conversation == null || Conversation.ConversationId != id)
        {
            Conversation = SVConversationInfo.Get(id);
            Cursor = new MessageCursor();
            nextPoll = 0f;
        }
        if (fetching || UnityEngine.Time.realtimeSinceStartup < nextPoll)
        {
            return;
        }
        fetching = true;
        nextPoll = UnityEngine.Time.realtimeSinceStartup + kPollSeconds;
        bool first = Conversation.LastMessageID == 0;
        Conversation.FetchNewMessages(fresh =>
        {
            fetching = false;
            if (first && mode == FetchHistoryMode.NewMessagesOnly)
            {
                return;
            }
            Cursor.Add(fresh.FindAll(m => m.MessageID > Conversation.MarkedReadMessageID));
        });
    }

    public void SendMessageTo(string playerId, string text, Dictionary<string, object> meta, Action<bool> callback)
    {
        SVConversationInfo.Get(string.Format(format, playerId)).SendMessage(text, meta, callback);
    }
}
