public enum GiftLayout
{
    None,
}
