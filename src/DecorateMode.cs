// Whether the player is decorating the market (SuperMarket.curDecorateMode).
public enum DecorateMode
{
    None,
    Decorate,
    Decor = Decorate,
    editor = Decorate,
    MoveObj,
}
