// Names of DecorateMode used by the shop and park controls.
public static class MarketDecorateMode
{
    public const DecorateMode None = DecorateMode.None;
    public const DecorateMode MoveObj = DecorateMode.MoveObj;
}
