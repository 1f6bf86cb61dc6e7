/*
 * Parses param1 as a bool and logs it. true raises the disperse reset on the market HUD and false
 * raises the disperse tween, and the step then completes at once. bool.Parse throws on any text
 * other than true or false.
 */
using UnityEngine;

public class MarketHUDTweenAction : SVProtoActionController {

    public bool show;
    public MarketHUDTweenAction(SVProtoAction data) : base(data) { 
        show = bool.Parse(data.param1);
    }

    public override void Start()
    {
        LtLog.Error("MarketHUDTweenAction:"+show);
        if (show)
        {
            MarketHudTween.RaiseReset(HUDTweenType.disperse);
        }
        else {
            MarketHudTween.RaiseTween(HUDTweenType.disperse);
        }

        _isComplete = true;
    }
}
