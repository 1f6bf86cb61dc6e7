namespace Economy
{
    // A virtual good of the economy service, known by its unique code.
    public class Good
    {
        public string Code;
    }
}
