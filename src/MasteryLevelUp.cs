// The dialog telling that a prized animal's mastery level rose; the callback runs when it is closed.
using System;
using UnityEngine;

public class MasteryLevelUp : MonoBehaviour
{
    public UILabel LevelLabel;

    private Action _onClose;

    public RuinBehavior Ruin { get; private set; }

    public void Setup(RuinBehavior ruin, Action onClose)
    {
        Ruin = ruin;
        _onClose = onClose;
        if (LevelLabel != null && ruin != null)
        {
            LevelLabel.text = ruin.GetMasteryForPoints(ruin.MasteryPoints + ruin.GetMasteryAddedAfterTend()).masteryLevel.ToString();
        }
    }

    private void OnClick()
    {
        Close();
    }

    public void Close()
    {
        Action onClose = _onClose;
        _onClose = null;
        if (onClose != null)
        {
            onClose();
        }
    }
}
