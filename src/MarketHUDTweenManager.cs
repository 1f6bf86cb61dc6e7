using UnityEngine;

// Hub of the market HUD's tweens: RaiseTween moves every MarketHudTween of a type out, RaiseReset moves them back.
public class MarketHUDTweenManager
{
    public delegate void HudTweenHander(HUDTweenType t, float duration, Vector2? vector);

    public static event HudTweenHander Tween;
    public static event HudTweenHander Reset;

    private static MarketHUDTweenManager _instance;

    public static MarketHUDTweenManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MarketHUDTweenManager();
            }
            return _instance;
        }
    }

    // true while the HUD is tweened out
    public bool beenTweenOut;

    public void RaiseTween(HUDTweenType t, float duration, Vector2? vector = null)
    {
        beenTweenOut = true;
        if (Tween != null)
        {
            Tween(t, duration, vector);
        }
    }

    public void RaiseReset(HUDTweenType t, float duration, Vector2? vector = null)
    {
        beenTweenOut = false;
        if (Reset != null)
        {
            Reset(t, duration, vector);
        }
    }
}
