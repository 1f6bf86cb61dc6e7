using System;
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
