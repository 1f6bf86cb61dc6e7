// Names of the analytics events; the dialog kinds double as CharacterConfirm dialog types.
public static class FlurryManager
{
    public static class DialogCallType
    {
        // Buying a character in the shop: a pay confirmation.
        public const int Shop_BuyCharacter = CharacterConfirm.TYPE_PAY;
    }
}
