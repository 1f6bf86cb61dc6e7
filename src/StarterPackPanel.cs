// The starter pack offer: the flag that records it was bought.
public static class StarterPackPanel
{
    public const string DidBuyStarterPack = "DidBuyStarterPack";
}
