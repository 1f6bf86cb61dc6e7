using System;
using System.Linq;
using CYRINO.Dravalin.ZLocalization;
using GameServer;
using UnityEngine;

// Jobs of the first scene's managers, HUD parts and settings, on the program as the start boots it.
public class SceneTests : Scene, IDisposable
{
    const long Me = 300000002;
    LocalServer server;

    public new void Dispose()
    {
        server?.Stop();
        base.Dispose();
    }

    // A player from before the socket flag (prefs with the publisher's uid and the address key, no needOpenNetModule).
    static void PlayerFromBefore()
    {
        PlayerPrefs.SetString("LtUid", "2");
        PlayerPrefs.SetString(GameRegister.PLAYERKEY_ADDRESSKEY, Me.ToString());
    }

    // The new player's tutorial, each step's guided tap made, until the game lets go of the player.
    static void PastTheTutorial()
    {
        for (int step = 0; step < 10 && FTUEManager.IsOnRails(); step++)
        {
            var tap = SuperMarket.Instance._quest.onStartActions.First(a => a.actionType == "MarketLimitInteraction");
            GameObject.Find(tap.param1).SendMessage("OnClick");
            EngineLoop.Run(120);
        }
        Assert.False(FTUEManager.IsOnRails());
    }

    // The start again in the same data folder, as a new process of the program.
    void Restart()
    {
        server.Stop();
        EngineLoop.Reset();
        AlnoLor.NetworkManager.Connector.Disconnect();
        Statics.Reset();
        server = Boot();
    }

    // The settings dialog, as its support page opens it.
    static GameSettingsDialog Settings()
    {
        GameSettingsDialog.ShowPlayerSupportPage();
        EngineLoop.Run(2);
        return GameSettingsDialog.Current;
    }

    static AudioSource Music
    {
        get { return GameObject.Find("SoundManager").GetComponent<AudioSource>(); }
    }

    [Fact]
    public void SocketVerificationAtBootUploadsTheSave()
    {
        PlayerFromBefore();
        server = Boot();
        Assert.True(Pump(() => SocketManager.Game_Verification && server.State.Get(Me).Record != null));
        Assert.True(SocketManager.IsOnline());
    }

    [Fact]
    public void SweptRubbishGivesAnExtraReward()
    {
        server = Boot();
        PastTheTutorial();
        Assert.True(EngineLoop.RunUntil(() => SuperMarket.Instance.marketRubbishPool.Count > 0, 3000));
        int coins = InventoryHelper.Currency.GetCount("coin"), energy = SuperMarketMgr.Instance.mEnergy;
        var rubbish = SuperMarket.Instance.marketRubbishPool[0];
        rubbish.SendMessage("OnClick");
        EngineLoop.Run(5);
        Assert.True(rubbish == null);
        Assert.True(InventoryHelper.Currency.GetCount("coin") == coins + 20 || SuperMarketMgr.Instance.mEnergy == energy + 1);
    }

    [Fact]
    public void FreeVideoAnsweredNoAdGivesNothingAndGivesTheMusicBack()
    {
        server = Boot();
        PastTheTutorial();
        int keys = InventoryHelper.Currency.GetCount("key");
        MarketHud.Instance.SendMessage("OnVideoGift");
        Assert.NotNull(InfoToaster.Instance);
        Assert.Equal(keys, InventoryHelper.Currency.GetCount("key"));
        Assert.False(AudioListener.pause);
        Assert.False(Music.mute);
    }

    [Fact]
    public void SettingsMusicMuteIsKeptForTheNextStart()
    {
        server = Boot();
        var settings = Settings();
        Assert.True(settings.musicCheckbox.isChecked);
        settings.musicCheckbox.SendMessage("OnClick");
        Assert.True(Music.mute);

        Restart();
        Assert.True(Music.mute);
        Assert.False(Settings().musicCheckbox.isChecked);
    }

    [Fact]
    public void LanguagePickedIsAppliedAndKeptForTheNextStart()
    {
        server = Boot();
        var settings = Settings();
        settings.SendMessage("OnLanguage");
        EngineLoop.Run(2);
        var cells = settings.GetComponentsInChildren<LanguagePickerCell>().Where(c => c.LanguageCode != null).ToArray();
        Assert.Equal(new[] { "en_US", "zh_CN" }, cells.Select(c => c.LanguageCode));   // the languages whose texts ship
        var other = cells.First(c => c.LanguageCode != ZLocManager.Instance.Locale);
        other.SendMessage("OnClick");
        var picked = ZLocManager.LanguageOf(other.LanguageCode);
        Assert.Equal(other.LanguageName, settings.languageLabel.text);
        Assert.Equal((picked, other.LanguageCode), (LanguageMgr.Instance.CurLanguageType, ZLocManager.Instance.Locale));
        Assert.Equal(picked == SystemLanguage.Chinese ? "确定" : "OK", LanguageConfManager.Instance.GetLanguageStrByKey("OK"));

        Restart();
        Assert.Equal((picked, other.LanguageCode), (LanguageMgr.Instance.CurLanguageType, ZLocManager.Instance.Locale));
    }
}
