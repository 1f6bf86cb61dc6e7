public enum Direction
{
    None,
}
