/*
 * Closes the market tutorial dialog, which also stops tutorial audio, and completes immediately.
 */
using UnityEngine;

public class MarketHideSpeechBubbleAction : SVProtoActionController
{
    public MarketHideSpeechBubbleAction(SVProtoAction data)
        : base(data)
    {
    }
    public override void Start()
    {
        MarketFTUENotifDialog.HideDialog();
        _isComplete = true;
    }
}
