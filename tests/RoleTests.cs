using System.Collections.Generic;
using PlayerSuitClothHelper;
using UnityEngine;

// Roles: choosing one at registration or from a VIP level, levelling the farm's characters, dressing the player.
public class RoleTests : Scene
{
    // A child "Label" of a prefab part holding the component.
    static T Part<T>(GameObject parent) where T : Component
    {
        var go = new GameObject("Label");
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    static void Boot()
    {
        Spawn<LanguageMgr>();
        Spawn<GameProtoDatabase>();
        Spawn<GameCenter>();
        Spawn<SVUIManager>();
        Spawn<SVBootstrap>();
        Make<LanguageConfManager>();
        Make<IconManager>();
        EngineLoop.Step();
    }

    // The registration dialog as the first scene holds it: a role grid a sex, the role card prefab, animated models.
    static GameRegister RegisterDialog()
    {
        var go = new GameObject("GameRegister");
        go.SetActive(false);
        go.AddComponent<SVDialog>();
        var r = go.AddComponent<GameRegister>();
        Placeholders.Fill(r);
        r.iconGridList = new[] { new GameObject("MaleGrid").AddComponent<UIGrid>(), new GameObject("FemaleGrid").AddComponent<UIGrid>() };
        r.iconPrefab = Prefab<CharacterCard>(typeof(UIButtonPlayAnimation), typeof(Animation));
        r.startBtn.AddComponent<ShowOrHideUI>();
        r.roleNameObj.AddComponent<Animation>();
        r.modelPos.transform.SetParent(new GameObject("ModelPanel").transform, false);
        foreach (var icon in IconManager.maleIconList)
        {
            var model = Resources.Load<GameObject>(icon.modelUI);
            if (model != null && model.GetComponent<Animation>() == null) model.AddComponent<Animation>();
        }
        go.SetActive(true);
        EngineLoop.Step();
        return r;
    }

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
        var server = Program.StartServer();
        Assert.True(Program.Boot(china: true));
        GameRegister.Instance.SendMessage("OnStartGame");
        Assert.True(Pump(() => PlayerPrefs.GetInt(GameRegister.PLAYERKEY_REGISTER) == 1));
        PastTheTutorial();
        Closed();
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

    // The player's model as its prefab holds it: two hair styles, two faces, two clothes, skin renderers.
    static void SuitModel(string path)
    {
        var model = Resources.Load<GameObject>(path);
        var suit = model.AddComponent<PlayerSuitCloth>();
        Placeholders.Fill(suit);
        suit.hairList = new List<Hair>();
        suit.clothList = new List<Cloth>();
        suit.faceTexList = new List<Face> { new Face(), new Face() };
        suit.faceRenderList = new List<Renderer>();
        for (int i = 0; i < 2; i++)
        {
            suit.hairList.Add(new Hair { hairPart = Part<MeshRenderer>(model).transform });
            suit.clothList.Add(new Cloth { clothPart = Part<MeshRenderer>(model).transform });
        }
    }

    [Fact]
    public void ChosenOutfitDressesTheModelAndIsKeptForTheGame()
    {
        Boot();
        Make<PlayerSuitClothConfManager>();
        RegisterDialog();
        SuitModel("Characters/Player_Boy_UI");
        // The dress-up page with its hair tab (styles and colours).
        var go = new GameObject("LTCharactor");
        go.SetActive(false);
        var page = go.AddComponent<LTCharactor>();
        Placeholders.Fill(page);
        var hairTab = new GameObject("HairTab").AddComponent<PlayerSuitClothElementOperation>();
        hairTab.transform.SetParent(go.transform, false);
        Placeholders.Fill(hairTab);
        hairTab.ClothEnum = PlyerClothConfEnum.Hair;
        hairTab.clothPartOperationList = new List<PlayerSuitClothElementOperation>();
        hairTab.partPrefab = Prefab<PlayerSuitClothElement>();
        hairTab.skinPrefab = Prefab<PlayerSuitClothSkinElement>();
        go.SetActive(true);
        EngineLoop.Step();

        // The player picks the man, then the second hair style.
        page.OnMenGender(true);
        EngineLoop.Step();
        var hair = page.m_RoleObj.GetComponent<PlayerSuitCloth>().hairList;
        Assert.True(hair[0].hairPart.gameObject.activeSelf);
        hairTab.playerSuitClothElements.Find(e => e.plyerSuitClothConf.id == 2002).SendMessage("OnClick");
        Assert.False(hair[0].hairPart.gameObject.activeSelf);
        Assert.True(hair[1].hairPart.gameObject.activeSelf);
        Assert.Equal(new[] { false, true }, hairTab.playerSuitClothElements.ConvertAll(e => e.selected.activeSelf));

        page.OnStartNewGame();
        Assert.Equal("2002|4001|6001|8003|10002", PlayerPrefs.GetString(GameRegister.PLAYERKEY_ROLESUIT));
        Assert.Equal(0, PlayerPrefs.GetInt(GameRegister.PLAYERKEY_SEX));
    }

    // The market's character button: the first pet is fed (its mood rises) and levelled for its coins, or a payment when they
    // are short, and the buy-role button opens its dialog.
    [Fact]
    public void PetIsFedAndLevelledForCoinsOrAPaymentAndTheBuyRoleButtonOpensItsDialog()
    {
        var server = Scene.Boot();
        MarketHud.Instance.SendMessage("OnChangeRole");
        EngineLoop.Step();
        var dialog = JueseUpDialog.instance;
        int mood = JueseDataManager.instance.emotionValueGTQ;
        dialog.SendMessage("feedItem1");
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

        dialog.SendMessage("OpenBuyRoleDialog");
        Assert.NotNull(Object.FindObjectOfType<BuyRoleDialog>());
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
        Assert.Equal("改名成功：Kate", InfoToaster.Instance.Description);
        Assert.Equal("Kate", server.State.Find(Me).Name);
        server.Stop();
    }
}
