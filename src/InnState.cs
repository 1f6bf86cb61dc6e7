public enum InnState
{
    None,
}
