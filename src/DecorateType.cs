public enum DecorateType
{
    None,
}
