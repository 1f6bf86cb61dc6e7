using System;
using GameServer;
using UnityEngine;

// Jobs that stood on data nothing loaded, in the booted program.
public class DataTests : Scene, IDisposable
{
    readonly LocalServer server;

    public DataTests()
    {
        server = Boot();
    }

    public new void Dispose()
    {
        server.Stop();
        base.Dispose();
    }

    [Fact]
    public void FullBarnOffersItsUpgradeAtTheConfiguredPriceAndTheNextLevelHoldsMore()
    {
        var storage = FarmStorageManager.Instance;
        Assert.Equal(10, storage.CurrentItemLimit(FarmStorageType.Barn));
        Assert.Equal(10, storage.CurrentItemLimit(FarmStorageType.Silo));

        // The barn is full: the game offers its upgrade, at the price of the storage config's first barn level.
        FarmStorageManager.ShowUpgradeDialog();
        var dialog = UnityEngine.Object.FindObjectOfType<StorageUpgradeDialog>();
        Assert.Equal("10", dialog.CostLabel.text);

        InventoryHelper.Currency.Add(InventoryHelper.HardCurrency, 10, "test");
        dialog.Upgrade();
        Assert.Equal(2, storage.CurrentLevel(FarmStorageType.Barn));
        Assert.Equal(20, storage.CurrentItemLimit(FarmStorageType.Barn));
        Assert.Equal(0, InventoryHelper.Currency.GetCount(InventoryHelper.HardCurrency));
    }
}
