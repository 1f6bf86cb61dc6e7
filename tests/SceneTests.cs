using System;
using System.IO;
using System.Linq;
using CYRINO.Dravalin.ZLocalization;
using GameServer;
using UnityEngine;

// Jobs of the first scene's managers, HUD parts and settings, on the program as the start boots it.
public class SceneTests : Scene
{
    // The settings dialog, opened by the HUD's settings button.
    static GameSettingsDialog Settings()
    {
        MarketHud.Instance.SendMessage("OnSetting");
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

    // Every currency and good the player holds.
    static int Holdings()
    {
        return InventoryHelper.Currency.Items.Sum(i => i.Value);
    }

    [Fact]
    public void WheelOpenedByThePublisherSpinsFromTheHud()
    {
        RemoteParams.File = Path.Combine(Application.persistentDataPath, "params.json");
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(RemoteParams.File, "{ \"firebase_wheel\": 1 }");
        server = Boot();
        PastTheTutorial();
        Assert.True(MarketHud.Instance.btnWheel.activeSelf);
        MarketHud.Instance.SendMessage("OnWheel");
        Assert.True(EngineLoop.RunUntil(() => SocialDailyBonusManager_New.Instance.SDBStatus == SocialDailyBonusStatus.InProgress, 30));
        EngineLoop.Step();
        var dialog = SocialDailyBonusDialog.Instance;
        int before = Holdings();
        dialog.Wheel.SendMessage("OnClick");
        Assert.True(EngineLoop.RunUntil(() => dialog.PrizeLabel.text.Contains(" x"), 300));
        int amount = int.Parse(dialog.PrizeLabel.text.Substring(dialog.PrizeLabel.text.LastIndexOf('x') + 1));
        dialog.SendMessage("OnCollectPrize");
        Assert.Equal(before + amount, Holdings());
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
