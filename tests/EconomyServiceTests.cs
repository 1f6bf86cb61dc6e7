using System;
using System.Collections.Generic;
using System.Linq;
using CYRINO.Dravalin;
using Economy;
using GameServer;
using UnityEngine;

// The Economy service as the game reaches it through GameMECOManager, on the program as the start boots it (its publisher
// session open): store front (billing unpaid), remote service (the server stand-in's /dapi), purchase sync, transaction
// history and local storage.
public class EconomyServiceTests : Scene
{
    static string PlayerId { get { return DapiClientV2.Singleton.CurrentSessionObject.PlayerId; } }

    // The game's wrapper starts the economy for the signed-in player; the startup data comes from the service.
    static GameMECOManager Started()
    {
        var meco = GameMECOManager.Singleton;
        Assert.True(Pump(() => LocalStorageFactory.GetInstance().GetCatalogTimestamp() > DateTime.UtcNow.AddMinutes(-5)));
        Assert.Equal(PlayerId, LocalStorageFactory.GetInstance().GetLoginIdentification());
        return meco;
    }

    [Fact]
    public void StartupSyncsWithTheServiceAndAPurchaseMadeElsewhereIsGrantedOnce()
    {
        server = Boot();
        // The store reported a purchase of the small key pack for this player on another device.
        server.Dapi.Purchased(PlayerId, "com.supermarket.keys.small");
        int keys = Count("key");

        var meco = Started();
        Assert.True(meco.IsCatalogAvailable());
        Assert.Equal("$0.99", meco.GetPriceInStoreLocale(meco.MECOItems["key_pack_1"].Price));
        Assert.True(Pump(() => Count("key") == keys + 10));
        var account = server.Dapi.EconomyOf(PlayerId);
        Assert.True(Pump(() => account.Finished.Count == 1));

        // The next start syncs again: the purchase is finished, nothing is granted twice.
        Restart();
        Started();
        Pump(() => false, 1000);
        Assert.Equal(keys + 10, Count("key"));
    }

    [Fact]
    public void UnpaidPurchaseBlocksOthersUntilAnsweredGrantsNothingAndIsReportedAtTheNextSync()
    {
        server = Boot();
        var meco = Started();
        var results = new List<string>();
        GameMECOManager.PurchaseIAPProductCallbackHandler h = (result, sku, data, info) => results.Add(result + " " + sku);
        GameMECOManager.OnPurchaseIAPProductCallback += h;
        try
        {
            int keys = Count("key");
            meco.PurchaseItem("key_pack_1", 5);
            meco.PurchaseItem("coin_pack_1");
            Assert.True(meco.Purchasing);
            EngineLoop.Run(3);
            Assert.Equal(new[] { "failure com.supermarket.keys.small" }, results);
            Assert.False(meco.Purchasing);
            Assert.Equal(keys, Count("key"));
            Assert.False(PlayerPrefs.HasKey("MECO_BONUS_AMOUNT"));
            Assert.Equal(CYRINO.Dravalin.ZLocalization.ZLoc.T("Dialogs", "MECO_ErrorTitle"), SVGenericMultifunctionDialog.instance.TitleLabel.text);

            // Answered: the next purchase goes to the store.
            meco.PurchaseItem("coin_pack_1");
            EngineLoop.Run(3);
            Assert.Equal("failure com.supermarket.coins.small", results[1]);
        }
        finally { GameMECOManager.OnPurchaseIAPProductCallback -= h; }
        // The failure is in the transaction history of the local storage, which the next start reads back and reports
        // to the service at its sync.
        var failed = LocalStorageFactory.GetInstance().GetFailedRealTransactions();
        Assert.Equal(new[] { "com.supermarket.keys.small", "com.supermarket.coins.small" }, failed.Select(f => ((RealMoneyPurchase)f.Purchase).ItemSku));

        Restart();
        Started();
        var account = server.Dapi.EconomyOf(PlayerId);
        Assert.True(Pump(() => account.Failed.Count == 2));
        Assert.Equal(new[] { "com.supermarket.coins.small", "com.supermarket.keys.small" }, account.Failed.OrderBy(s => s));    // reported side by side
        Assert.True(Pump(() => LocalStorageFactory.GetInstance().GetFailedRealTransactions().Count == 0));
    }
}
