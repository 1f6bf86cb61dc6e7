public enum Result
{
    None,
}
