public enum GiftType
{
    None,
}
