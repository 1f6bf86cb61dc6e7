public enum DecorateMode
{
    None,
}
