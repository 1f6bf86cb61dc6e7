// Keeps the player's real-money purchases (count, total spent, last purchase) in the player's flags.
public class PlayerPurchaseTracker
{
    private static PlayerPurchaseTracker _instance;

    public static PlayerPurchaseTracker Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PlayerPurchaseTracker();
            }
            return _instance;
        }
    }

    public int PurchaseCount
    {
        get { return InventoryHelper.GetFlag("purchaseCount"); }
    }

    // Total spent, in cents.
    public int TotalSpentCents
    {
        get { return InventoryHelper.GetFlag("purchaseTotalCents"); }
    }

    public void UpdatePurchaseData(string itemCode, float price, long time)
    {
        InventoryHelper.SetFlag("purchaseCount", PurchaseCount + 1);
        InventoryHelper.SetFlag("purchaseTotalCents", TotalSpentCents + (int)System.Math.Round(price * 100f));
        InventoryHelper.SetFlag("purchaseLastTime", (int)time);
        LastItemCode = itemCode;
        SVGameManager.RequestSaveUserBlob();
    }

    public string LastItemCode { get; private set; }
}
