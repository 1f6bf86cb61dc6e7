// Names of DecorateMode used by the shop, park and employee booth controls: the parks and booths answer taps unless the
// mode is None, the one in which the market is being decorated; the shops none in MoveObj.
public static class MarketDecorateMode
{
    public const DecorateMode None = DecorateMode.Decorate;
    public const DecorateMode MoveObj = DecorateMode.MoveObj;
}
