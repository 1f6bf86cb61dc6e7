// The event's bonus reward dialog: shows the bonus quest's rewards; collecting runs the callback and closes it.
using System;
using UnityEngine;

public class EventBonusRewardDialog : MonoBehaviour
{
    public UILabel RewardLabel;

    private Action _onCollect;

    public string EventId { get; private set; }
    public ProtoQuest Quest { get; private set; }

    public void Setup(string eventId, ProtoQuest quest, Action onCollect)
    {
        EventId = eventId;
        Quest = quest;
        _onCollect = onCollect;
        if (RewardLabel != null && quest != null && quest.rewards != null && quest.rewards.Length > 0)
        {
            RewardLabel.text = "x" + quest.rewards[0].amount;
        }
    }

    public void Collect()
    {
        Action onCollect = _onCollect;
        _onCollect = null;
        if (onCollect != null)
        {
            onCollect();
        }
        SVUIManager.Instance.CloseDialog(gameObject);
    }

    private void OnCollectButtonClick()
    {
        Collect();
    }
}
