// Why the decoration confirm dialog opens: a whole floor, a whole wall, or one item.
public enum DecorateConfirm
{
    FullFloor,
    FullWall,
    Other,
}
