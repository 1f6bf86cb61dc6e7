// The engine's name for the HUD tween hub: the same hub as the market's MarketHUDTweenManager.
public class HUDTweenManager : MarketHUDTweenManager
{
}
