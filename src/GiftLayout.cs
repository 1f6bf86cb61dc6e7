// How a welfare gift lays out its items.
public enum GiftLayout
{
    Center,
    Top,
    Horzion,
}
