namespace Economy
{
    // A message the economy service sends the player (a grant, a gift, ...); the client acknowledges it by code.
    public class PlayerMessage
    {
        public string Code;
    }
}
