using GameServer;
using UnityEngine;

// Jobs that stood on data nothing loaded or on parts nothing started, in the booted program.
public class DataTests : Scene
{
    [Fact]
    public void FullBarnOffersItsUpgradeAtTheConfiguredPriceAndTheNextLevelHoldsMore()
    {
        SavedOnThisDevice("{\"SVPlayer\":{\"currency\":{\"key\":10}}}");
        LocalServer server = Boot();
        var storage = FarmStorageManager.Instance;
        Assert.Equal(10, storage.CurrentItemLimit(FarmStorageType.Barn));
        Assert.Equal(10, storage.CurrentItemLimit(FarmStorageType.Silo));

        // The barn is full: the game offers its upgrade, at the price of the storage config's first barn level.
        FarmStorageManager.ShowUpgradeDialog();
        var dialog = Object.FindObjectOfType<StorageUpgradeDialog>();
        Assert.Equal("10", dialog.CostLabel.text);

        dialog.Upgrade();
        Assert.Equal(2, storage.CurrentLevel(FarmStorageType.Barn));
        Assert.Equal(20, storage.CurrentItemLimit(FarmStorageType.Barn));
        Assert.Equal(0, InventoryHelper.Currency.GetCount(InventoryHelper.HardCurrency));
        server.Stop();
    }

    [Fact]
    public void ChinaLoadingScreenSetsUpTheOperatorPaymentOnline()
    {
        LocalServer server = Program.StartServer();
        Assert.True(Program.Boot(china: true));
        Assert.True(PaymentSDK.getInstance.initOperatored);
        Assert.Equal(PayType.Pay_DxOnly, IAPManager_New.Instance.paytp);   // the SDK's pay type: its channel only
        server.Stop();
    }
}
