using System.Globalization;
using System.Linq;
using CYRINO.Dravalin.ZLocalization;

public class LocalisationTests : Scene
{
    // A phone set to Chinese: the game starts in Chinese (the loading screen's locale file, the language table), and
    // the settings show it as the language. (The language picked in the settings: SceneTests.)
    [Fact]
    public void ChinesePhoneStartsTheGameInChinese()
    {
        var culture = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
        try
        {
            var server = Boot();
            Assert.Equal("zh_CN", ZLocManager.Instance.Locale);
            Assert.Equal("早高峰之前先把货架摆满。", ZLoc.T("BootstrapIntro", "Hint_01"));
            Assert.Equal("取消", LanguageConfManager.Instance.GetLanguageStrByKey("Cancel"));
            MarketHud.Instance.SendMessage("OnSetting");
            UnityEngine.EngineLoop.Run(2);
            Assert.Equal("简体中文", GameSettingsDialog.Current.languageLabel.text);
            server.Stop();
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
    }

    // The rename dialog of the registration refuses a name with a sign in the language table's words (an English phone).
    [Fact]
    public void RenameRefusalShowsItsText()
    {
        var server = Boot();
        GameRegister.Instance.SendMessage("OnRename");
        var dialog = UnityEngine.Object.FindObjectOfType<GiveNameDialog>();
        dialog.nameInput.text = "Kate!";
        dialog.SendMessage("OnConfirm");
        Assert.Equal("Names may only use letters, digits and Chinese characters.", dialog.TooltipContainer.GetComponentInChildren<UILabel>().text);
        server.Stop();
    }

    // Texts the code builds from the data's ids or takes from the data (an English phone): the bakery's crafting dialog
    // names the workshop and its recipe, and the first shelf's restock panel its shelf.
    [Fact]
    public void DialogsNameTheDatasItemsAndShelves()
    {
        Player();
        Assert.True(SVTouchBehavior.DispatchToObject(new SVTapEvent(), UnityEngine.GameObject.Find("Workshop_Bakery")));
        UnityEngine.EngineLoop.Step();
        var crafting = UnityEngine.Object.FindObjectOfType<CraftingDialog>();
        Assert.Equal("Bakery", crafting.TitleLabel.label.text);
        Assert.Equal("bread", crafting.GetComponentsInChildren<CraftingCell>().Single(c => c.ItemId == "bread").NameLabel.text);

        Closed();
        var shelf = SuperMarket.Instance.shelfList.OrderBy(s => s.shelfId).First();
        shelf.OnClickShelf(shelf.gameObject);
        UnityEngine.EngineLoop.Run(2);
        MarketShelfOpreration.Instance.SendMessage("OnRestock");
        UnityEngine.EngineLoop.Run(3);
        Assert.Equal("Drinks fridge", MarketRestockPanel.Instance.desc.text);
    }
}
