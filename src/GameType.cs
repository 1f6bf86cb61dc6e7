public enum GameType
{
    None,
}
