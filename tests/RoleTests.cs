using PlayerSuitClothHelper;
using UnityEngine;

// Roles: choosing one at registration or from a VIP level, levelling the farm's characters, dressing the player.
public class RoleTests : Scene
{
    // The registration dialog of the first scene: the locked pilot is chosen only once bought, then registered as the face.
    [Fact]
    public void LockedRoleIsChosenOnlyOnceBoughtAndTheServerRegistersIt()
    {
        var server = Scene.Boot();
        var dialog = GameRegister.Instance;
        var pilot = System.Array.Find(dialog.iconGridList[0].GetComponentsInChildren<CharacterCard>(), c => c._icon.id == 3);
        Assert.True(pilot._icon.IsLock);

        // The player taps the locked pilot and starts: the store cancels, nothing is registered; then it is paid.
        pilot.SendMessage("OnClick");
        Assert.Same(pilot, dialog.currentSelectCard);
        for (int paid = 0; paid < 2; paid++)
        {
            GMGSDK.SimulatePaid = paid == 1;
            try
            {
                dialog.SendMessage("OnStartGame");
                EngineLoop.Run(5);
            }
            finally
            {
                GMGSDK.SimulatePaid = false;
            }
            Assert.Equal(paid == 0, pilot._icon.IsLock);
            Assert.Empty(server.State.Players);
        }

        // Bought, the role starts the game: kept on the device and registered as the player's face.
        dialog.SendMessage("OnStartGame");
        Assert.True(Pump(() => server.State.Players.Count == 1));
        Assert.Equal(3, PlayerPrefs.GetInt(GameRegister.PLAYERKEY_ICON_ID));
        Assert.Equal(3, Assert.Single(server.State.Players.Values).Face);
        server.Stop();
    }

    // The HUD's VIP badge opens the recharge page (China channel, a registered player past the tutorial): a paid recharge
    // that raises the VIP level shows the role that the level unlocks; the player puts it on and the server shows it.
    [Fact]
    public void RoleUnlockedByVipIsPutOnAndTheServerShowsIt()
    {
        var server = RegisteredChinaPlayer();
        var me = server.State.Get((long)SocialNet.UserID);
        MarketHud.Instance.GetComponent<HUD>().vip.SendMessage("OnClick");
        EngineLoop.Run(3);
        var cell = System.Array.Find(Object.FindObjectsOfType<IAPCell_Currency>(), c => c.label_price.text == "6元");
        DortezaSdk.SimulatePaid = true;
        try
        {
            cell.SendMessage("OnBuy");
            EngineLoop.Run(5);
        }
        finally { DortezaSdk.SimulatePaid = false; }
        Assert.Equal(1, PlayerPrefs.GetInt("LtVip"));
        var dialog = Object.FindObjectOfType<UnLockRoleDialog>();
        Assert.Equal("vip1", dialog.label_desc.text);

        dialog.SendMessage("OnChangeRole");
        Assert.Equal(3, PlayerPrefs.GetInt(GameRegister.PLAYERKEY_ICON_ID));
        Assert.True(Pump(() => me.Face == 3));
        server.Stop();
    }

    // A registered player's change of role from the farm's friend list opens the icon manager's new register dialog, the
    // dress-up, with the player's model: the player checks the man and taps the second hair style, the model changes, and
    // the start button keeps the outfit: at the next start the skill panel shows the player as the man with that hair.
    [Fact]
    public void ChosenOutfitDressesTheModelAndIsKeptOverAStart()
    {
        var server = Boot();
        GameRegister.Instance.SendMessage("OnStartGame");
        Assert.True(Pump(() => PlayerPrefs.GetInt(GameRegister.PLAYERKEY_REGISTER) == 1));
        PastTheTutorial();
        Closed();
        var page = ChangeOfRole();
        Assert.NotNull(page.m_RoleObj);
        var hairTab = System.Array.Find(page.GetComponentsInChildren<PlayerSuitClothElementOperation>(), t => t.ClothEnum == PlyerClothConfEnum.Hair);

        page.manCheckBox.SendMessage("OnClick");
        var hair = page.m_RoleObj.GetComponent<PlayerSuitCloth>().hairList;
        Assert.True(hair[0].hairPart.gameObject.activeSelf);
        hairTab.playerSuitClothElements.Find(e => e.plyerSuitClothConf.id == 2002).SendMessage("OnClick");
        Assert.Equal(new[] { false, true }, hair.ConvertAll(h => h.hairPart.gameObject.activeSelf));
        Assert.Equal(new[] { false, true }, hairTab.playerSuitClothElements.ConvertAll(e => e.selected.activeSelf));
        page.SendMessage("OnStartNewGame");
        Assert.True(EngineLoop.RunUntil(() => page == null, 100));

        // At the next start the registration dialog shows the man chosen, its start button lets the player in, and the
        // dress-up opens again.
        Restart();
        Assert.Equal(13, GameRegister.Instance.currentSelectCard._icon.id);
        GameRegister.Instance.SendMessage("OnStartGame");
        Assert.True(EngineLoop.RunUntil(() => GameRegister.Instance == null, 100));
        SuperMarketMgr.AddPrise(MarketConfManager.instance.GetPriseDataByPriseLevel(5) - SuperMarketMgr.Instance.mPrise);
        Closed();
        Tap("OnSkill");
        var shown = MarketSkillPanel.Instance.PlayerParent.GetChild(0);
        Assert.Equal("Role_Dianyuan_Boy(Clone)", shown.name);
        Assert.Equal(new[] { false, true }, shown.GetComponent<PlayerSuitCloth>().hairList.ConvertAll(h => h.hairPart.gameObject.activeSelf));
        EngineLoop.Run(10);
        Closed();
        Assert.NotNull(ChangeOfRole());
        server.Stop();
    }

    // The change of role from the farm's friend list: the dress-up.
    static LTCharactor ChangeOfRole()
    {
        Tap("OnBack");
        GameObject.Find("FarmFriendsButton").SendMessage("OnClick");
        Assert.True(Pump(() => Haoyou.Instance != null));
        Haoyou.Instance.SendMessage("OnChangeRole");
        EngineLoop.Run(3);
        return LTCharactor.Instance;
    }

    // The skill panel's info editor: a birthday that is no date is refused; the city, birthday and signature saved are the
    // player's, and the panel shows the age of that birthday.
    [Fact]
    public void PlayerInfoSavedInTheSkillPanelsEditorIsThePlayersAndShownThere()
    {
        Player();
        SuperMarketMgr.AddPrise(MarketConfManager.instance.GetPriseDataByPriseLevel(5) - SuperMarketMgr.Instance.mPrise);
        Closed();
        Tap("OnSkill");
        MarketSkillPanel.Instance.SendMessage("OpenInfoEditor");
        EngineLoop.Run(2);
        var editor = Object.FindObjectOfType<RoleInfoEditor>();
        editor.cityInput.text = "Lyon";
        editor.signInput.text = "Fresh every day";
        string[] date = { "2001", "2", "29" };
        for (int i = 0; i < 3; i++) editor.birthdayInput[i].text = date[i];
        editor.SendMessage("Save");
        Assert.Equal("1990-1-1", GameRegister.PlayerBirthday);

        editor.birthdayInput[2].text = "28";
        editor.SendMessage("Save");
        Assert.Equal(("Lyon", "2001-2-28", "Fresh every day"), (GameRegister.PlayerCity, GameRegister.PlayerBirthday, GameRegister.PlayerStrSign));
        Assert.Equal(MarketTools.GetAgeByBirthday("2001-2-28").ToString(), MarketSkillPanel.Instance.playerAgeLable.text);
        Assert.True(EngineLoop.RunUntil(() => editor == null, 30));
    }

    // The market's character button: the first pet is fed (its mood rises, for keys when there is no wheat) and levelled for its coins, or a payment when they
    // are short, and the buy-role button opens its dialog.
    [Fact]
    public void PetIsFedAndLevelledForCoinsOrAPaymentAndTheBuyRoleButtonOpensItsDialog()
    {
        var server = Scene.Boot();
        MarketHud.Instance.SendMessage("OnChangeRole");
        EngineLoop.Step();
        var dialog = JueseUpDialog.instance;
        int mood = JueseDataManager.instance.emotionValueGTQ;
        InventoryHelper.Currency.SetCount("key", 5);
        dialog.SendMessage("feedItem1");
        Object.FindObjectOfType<SpendConfirmDialog>().ConfirmButton.SendMessage("OnClick");
        Assert.Equal(3, InventoryHelper.Currency.GetCount("key"));      // no wheat: the level 0 pet's two keys
        Assert.Equal(mood + 5, JueseDataManager.instance.emotionValueGTQ);
        Assert.Equal((mood + 5).ToString(), dialog.emotionValueLabel.text);

        InventoryHelper.Currency.SetCount("coin", 250);
        dialog.levelup();
        var dog = PetManager.GetPetById(0);
        Assert.Equal(1, dog.Level);
        Assert.Equal(50, InventoryHelper.Currency.GetCount("coin"));
        Assert.Equal("1", dialog.label_level.text);

        // The next level's 400 coins are short: the player takes the offer to pay instead; only a paid store raises the level.
        for (int paid = 0; paid < 2; paid++)
        {
            GMGSDK.SimulatePaid = paid == 1;
            try
            {
                dialog.levelup();
                Object.FindObjectOfType<CharacterConfirm>().SendMessage("OnConfirm");
                EngineLoop.Run(5);
            }
            finally
            {
                GMGSDK.SimulatePaid = false;
            }
            Assert.Equal(1 + paid, dog.Level);
            Assert.Equal(50, InventoryHelper.Currency.GetCount("coin"));
        }
        Assert.Equal("2", dialog.label_level.text);

        // The buy-role dialog shows the first locked role of the shop (Bear Er, 200 keys), which its buy button buys.
        dialog.transform.Find("BuyRoleButton").SendMessage("OnClick");
        EngineLoop.Step();
        var buy = Object.FindObjectOfType<BuyRoleDialog>();
        Assert.Equal(("200现金购买", "本次需支付资费200元，是否确认支付"), (buy.label_buyCost.text, buy.label_message.text));
        Assert.True(buy.buyButton.activeSelf);
        InventoryHelper.Currency.SetCount("key", 200);
        buy.buyButton.SendMessage("OnClick");
        Assert.False(JueseDataManager.GetRoleList().Find(r => r.costType == "key").IsLock);
        Assert.Equal(0, InventoryHelper.Currency.GetCount("key"));
        server.Stop();
    }

    // The registration dialog's rename button: the name goes to the server, and its answer is shown.
    [Fact]
    public void RenameShowsTheServersAnswer()
    {
        PlayerFromBefore();
        var server = Scene.Boot();
        GameRegister.Instance.SendMessage("OnRename");
        var dialog = Object.FindObjectOfType<GiveNameDialog>();
        dialog.nameInput.text = "Kate";
        dialog.SendMessage("OnConfirm");
        Assert.True(Pump(() => InfoToaster.Instance != null));
        Assert.Equal("Your name is now Kate", InfoToaster.Instance.Description);
        Assert.Equal("Kate", server.State.Find(Me).Name);
        server.Stop();
    }
}
