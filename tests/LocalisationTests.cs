using CYRINO.Dravalin.ZLocalization;
using CYRINO.Dravalin.ZLocalization.Command;
using UnityEngine;

public class LocalisationTests : Scene
{
    [Fact]
    public void LanguageTableAnswersInTheChosenLanguage()
    {
        Spawn<LanguageMgr>();
        var conf = Spawn<LanguageConfManager>();
        conf.Language_Conf_Text = Resources.Load<TextAsset>("LanguageConfManager/Language_Conf_Text");
        EngineLoop.Step();

        LanguageMgr.Instance.CurLanguageType = SystemLanguage.English;
        Assert.Equal("Cancel", conf.GetLanguageStrByKey("Cancel"));
        LanguageMgr.Instance.CurLanguageType = SystemLanguage.Chinese;
        Assert.Equal("取消", conf.GetLanguageStrByKey("Cancel"));
    }

    // The loading screen configures ZLoc with the locale's file and lists hints until a key is missing.
    [Fact]
    public void LocalisedTextComesFromTheLoadedLocaleFile()
    {
        new ConfigureLocalization().Execute("zh_CN", Resources.Load<TextAsset>("Localization/zh_CN").text, null);
        Assert.Equal("早高峰之前先把货架摆满。", ZLoc.T("BootstrapIntro", "Hint_01"));
        Assert.Contains("Hint_99", ZLoc.T("BootstrapIntro", "Hint_99"));
    }
}
