namespace Economy
{
    public static class EconomyConstants
    {
        // Version of the economy SDK, sent with every request.
        public const string kLTEconomyVersion = "2.4.0";
    }
}
