public enum ArrowType
{
    None,
}
