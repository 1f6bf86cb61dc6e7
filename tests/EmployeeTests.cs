using System;
using System.Linq;
using GameServer;
using UnityEngine;

public class EmployeeTests : Scene
{
    const long Friend = 300000003;

    // A shop opened (market's 7th prise level) gets its employees' booth, whose tap opens the shop's hiring dialog. At a
    // friend's market the booth's dialog leads to the star panel, whose work button sends a star of the player's there: the
    // server keeps the work, the game its busy star; when the work's hour is up the next start hands it in.
    [Fact]
    public void BoothHiresAndSendsAStarToWorkAtAFriendsShop()
    {
        PlayerFromBefore();
        server = Program.StartServer();
        server.State.Get(Friend).Name = "Bob";
        Assert.True(Program.Boot());
        Assert.True(Pump(() => SocketManager.IsOnline() && server.IsOnline(Me), 20000));
        PastTheTutorial();
        Closed();
        SuperMarketMgr.AddPrise(MarketConfManager.instance.GetPriseDataByPriseLevel(7));
        Closed();
        InventoryHelper.Currency.Add("coin", 1000, "test");
        Tap("OnJz");
        MarketJzUpGradePanel.Instance.Grid.GetComponentsInChildren<MarketShopUpGradeItem>()[0].SendMessage("OnUnlock");
        Assert.True(Pump(() => EmployeeManager.Instance.Btn_cache.Count > 0));
        Closed();
        var booth = EmployeeManager.Instance.Btn_cache.Values.Single();
        booth.listener.gameObject.SendMessage("OnClick");
        var hire = EmployeeManager.Instance.Employeeobj.GetComponent<Employee>();
        Assert.Equal((Me, booth.id, false), (hire.UserId, hire.ShopId, hire.isVisit));
        Closed();
        Tap("OnStarNpcClick");
        var star = MarketConfManager.instance.marketStarNpcs[1];
        UnityEngine.Object.FindObjectsOfType<MarketStarNpcPanelCell>().Single(c => c.starConfig == star).OnClickUnlock();
        Closed();

        // The friend's market (their upload: a save like this player's) visited, as the friend list's visit button asks.
        SVGameManager.Instance.SaveUserBlob(true);
        var saved = new SVBlobIO(SVGameManager.UserBlobName);
        saved.ReadContentsFromLocalStorageImmediate(false);
        server.State.Get(Friend).Record = saved.CompressedContents;
        MarketVisitOthersManager.Instance.Visit(Friend, VisitFocusArea.Market);
        Assert.True(Pump(() => MarketHud.isVisitMode && EmployeeManager.Instance.VisitBtn_cache.Count > 0));
        EmployeeManager.Instance.VisitBtn_cache.Values.Single().listener.gameObject.SendMessage("OnClick");
        var apply = EmployeeManager.Instance.Employeeobj.GetComponent<Employee>();
        Assert.Equal((Friend, booth.id, true), (apply.UserId, apply.ShopId, apply.isVisit));
        apply.transform.Find("WorkButton").SendMessage("OnClick");
        UnityEngine.Object.FindObjectsOfType<MarketStarNpcPanelCell>().Single(c => c.starConfig == star).SendMessage("OnClickWork");
        Assert.True(Pump(() => EmployeeNetAssist.workStarList?.Count == 1));
        var work = Assert.Single(server.State.Works);
        Assert.Equal((Friend, Me, booth.id, star.id, 1), (work.Employer, work.Employee, work.ShopId, work.StarId, work.StarLevel));
        Assert.Equal((Friend, star.id, booth.id), (EmployeeNetAssist.workStarList[0].EmployerID, EmployeeNetAssist.workStarList[0].starID, EmployeeNetAssist.workStarList[0].shopID));
        Assert.Null(EmployeeManager.Instance.Employeeobj);

        // The busy shop's booth shows the work, and its dialog sends no other star there.
        EmployeeManager.Instance.VisitBtn_cache.Values.Single().listener.gameObject.SendMessage("OnClick");
        var busy = EmployeeManager.Instance.Employeeobj.GetComponent<Employee>();
        Assert.Equal(star.id, busy.Info.starID);
        busy.transform.Find("WorkButton").SendMessage("OnClick");
        EngineLoop.Run(3);
        Assert.Null(UnityEngine.Object.FindObjectOfType<MarketStarNpcPanel>());
        Assert.Single(server.State.Works);

        work.EndAt = ServerState.NowMs();
        Restart();
        Assert.True(Pump(() => server.State.Works.Count == 0));
    }
}
