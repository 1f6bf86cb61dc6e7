// Ids of the game's action log (SocialNet.log); the numbers are those the other callers pass as literals.
public static class LogType
{
    // A friend was added (request sent or accepted).
    public const int ADDFRIEND = 23;
}
