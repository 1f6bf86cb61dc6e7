using System;
using System.Collections.Generic;
using System.Reflection;
using CYRINO.Dravalin;
using Economy;
using UnityEngine;

// The Economy service as the game reaches it through GameMECOManager (billing unpaid).
public class EconomyServiceTests : Scene, IDisposable
{
    readonly bool online = SocialNet.isOnline;

    public EconomyServiceTests() { ResetMeco(); }

    void IDisposable.Dispose()
    {
        ResetMeco();
        SocialNet.isOnline = online;
        Dispose();
    }

    // GameMECOManager keeps its state in statics that outlive a scene: cleared as at a fresh start of the game.
    static void ResetMeco()
    {
        foreach (var f in typeof(GameMECOManager).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
            if (f.FieldType == typeof(bool) || f.FieldType == typeof(int) || f.FieldType == typeof(GameMECOManager))
                f.SetValue(null, f.FieldType == typeof(GameMECOManager) ? null : Activator.CreateInstance(f.FieldType));
        LocalStorageFactory.LocalStorage = null;
    }

    // The game online with an anonymous session and its dialog manager; the economy started by the wrapper.
    static GameMECOManager Meco()
    {
        Spawn<SVUIManager>();
        SocialNet.isOnline = true;
        LTUsersessionManager.Singleton.OpenAnonymousSession();
        EngineLoop.Step();
        var meco = GameMECOManager.Singleton;
        Assert.True(Pump(() => !EconomyManager.GetInstance().fetchingStartupData));
        EngineLoop.Run(2);
        return meco;
    }

    [Fact]
    public void StartupOffersTheStoredCatalogWhenTheServiceCannotSync()
    {
        var server = StartServer();
        string dapi = LTConstants.DapiUrl;
        LTConstants.DapiUrl = server.BaseUrl + "/dapi";
        try
        {
            var meco = Meco();
            // Started for the signed-in player: the local storage is theirs.
            Assert.Equal(DapiClientV2.Singleton.CurrentSessionObject.PlayerId, LocalStorageFactory.GetInstance().GetLoginIdentification());
            Assert.True(meco.IsCatalogAvailable());
            var keys = meco.MECOItems["key_pack_1"];
            Assert.Equal("com.supermarket.keys.small", keys.Sku);
            Assert.Equal("$0.99", meco.GetPriceInStoreLocale(keys.Price));
            // The service did not answer with player data: no balance is made up.
            Assert.Empty(EconomyManager.GetInstance().GetVirtualBalances());
        }
        finally { server.Stop(); LTConstants.DapiUrl = dapi; }
    }

    [Fact]
    public void APurchaseInFlightBlocksOthersUntilTheStoreAnswers()
    {
        var meco = Meco();
        var results = new List<string>();
        GameMECOManager.PurchaseIAPProductCallbackHandler h = (result, sku, data, info) => results.Add(result + " " + sku);
        GameMECOManager.OnPurchaseIAPProductCallback += h;
        try
        {
            meco.PurchaseItem("key_pack_1", 5);
            meco.PurchaseItem("coin_pack_1");
            Assert.True(meco.Purchasing);
            EngineLoop.Run(3);
            Assert.Equal(new[] { "failure com.supermarket.keys.small" }, results);
            Assert.False(PlayerPrefs.HasKey("MECO_BONUS_AMOUNT"));
            Assert.Equal(CYRINO.Dravalin.ZLocalization.ZLoc.T("Dialogs", "MECO_ErrorTitle"), SVGenericMultifunctionDialog.instance.TitleLabel.text);

            // Answered: the next purchase goes to the store.
            meco.PurchaseItem("coin_pack_1");
            EngineLoop.Run(3);
            Assert.Equal("failure com.supermarket.coins.small", results[1]);
            Assert.Equal(2, LocalStorageFactory.GetInstance().GetFailedRealTransactions().Count);
        }
        finally { GameMECOManager.OnPurchaseIAPProductCallback -= h; }
    }
}
