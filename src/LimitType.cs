public enum LimitType
{
    None,
}
