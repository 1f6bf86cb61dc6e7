// The engine's name for the HUD tween: the same piece as the market's MarketHudTween.
public class HUDTween : MarketHudTween
{
}
