using System.Linq;
using UnityEngine;

// Badge with the number of unread alliance chat messages; counts only while told to listen.
public class AllianceChatAlertBadge : MonoBehaviour
{
    public float pollSeconds = 15f;

    private SVAlertBadge _alertBadge;
    private bool _listening;
    private float _nextPoll;

    public void ListenForChatChanges(bool listen)
    {
        _listening = listen;
        _nextPoll = 0f;
        if (!listen)
        {
            UpdateBadge(0);
        }
    }

    void Start()
    {
        _alertBadge = GetComponent<SVAlertBadge>();
    }

    void Update()
    {
        if (!_listening || Time.realtimeSinceStartup < _nextPoll)
        {
            return;
        }
        _nextPoll = Time.realtimeSinceStartup + pollSeconds;
        SVConversationInfo conv = AllianceChatManager.Conversation;
        if (conv == null)
        {
            UpdateBadge(0);
            return;
        }
        conv.FetchNewMessages(fresh =>
        {
            if (this != null && _listening)
            {
                UpdateBadge(conv.VisibleMessages.Count(m => m.MessageID > conv.MarkedReadMessageID));
            }
        });
    }

    private void UpdateBadge(int count)
    {
        if (_alertBadge != null)
        {
            _alertBadge.UpdateNumAlerts(Mathf.Min(count, 99));
        }
    }
}
