/*
 * Turns on the HUD named by param1, marks the step complete and raises the disperse reset on the
 * market HUD tween.
 */
using UnityEngine;

public class MarketShowHUD : SVProtoActionController {

    public string hud;
    public MarketShowHUD(SVProtoAction data) : base(data) { 
        hud =  data.param1;
    }

    public override void Start()
    {
        GameProtoActions.ToggleHUD(true,hud);
        _isComplete = true;
        MarketHudTween.RaiseReset(HUDTweenType.disperse);
    }
}
