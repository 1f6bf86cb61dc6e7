// One item line of a merchant offer: which item and how many.
public class MerchantOfferItem
{
    public string itemId;
    public int amount;

    public MerchantOfferItem(string itemId, int amount)
    {
        this.itemId = itemId;
        this.amount = amount;
    }
}
