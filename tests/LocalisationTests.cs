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
}
