using System;
using System.Linq;
using GameServer;
using UnityEngine;

public class EmployeeTests : Scene
{
    const long Friend = 300000003;

    // A star of mine sent to work at a friend's shop (the request MarketStarNpcPanelCell sends), then the work handed in
    // when its time is up (EmployeeBtn's request): the server keeps the work, the game its busy star, and the pay comes back.
    // (The cell's button is reached on a visit of the friend's market, at its shop's employee place; on that visit the booted
    // game sends the cell's and the button's requests.)
    [Fact]
    public void StarWorksAtFriendsShopAndIsPaid()
    {
        PlayerFromBefore();
        server = Program.StartServer();
        server.State.Get(Friend).Name = "Bob";
        Assert.True(Program.Boot());
        Assert.True(Pump(() => SocketManager.IsOnline() && server.IsOnline(Me), 20000));
        PastTheTutorial();
        // The friend's market (their upload: a save like this player's) visited, as the friend list's visit button asks.
        SVGameManager.Instance.SaveUserBlob(true);
        var saved = new SVBlobIO(SVGameManager.UserBlobName);
        saved.ReadContentsFromLocalStorageImmediate(false);
        server.State.Get(Friend).Record = saved.CompressedContents;
        MarketVisitOthersManager.Instance.Visit((ulong)Friend, VisitFocusArea.Market);
        Assert.True(Pump(() => MarketHud.isVisitMode && MarketShopsManager.VisitInstance != null));
        int hired = -1;
        AlnoLor.FmRequest.SendWithReconnect(657778, 657778, r => hired = r, null, "liii", Friend, 301, 7, 2);
        Assert.True(Pump(() => hired == 657778, 20000));

        var work = Assert.Single(server.State.Works);
        Assert.Equal((Friend, Me, 301, 7, 2), (work.Employer, work.Employee, work.ShopId, work.StarId, work.StarLevel));
        var star = Assert.Single(EmployeeNetAssist.workStarList);
        Assert.Equal((Friend, 7, 301), (star.EmployerID, star.starID, star.shopID));
        Assert.InRange(star.endTimeStamp - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 3590, 3610);

        // The same star cannot take a second job; handing in the first pays 100 a star level.
        hired = -1;
        AlnoLor.FmRequest.SendWithReconnect(657778, 657778, r => hired = r, null, "liii", Friend, 601, 7, 2);
        ShopAwardInfo award = null;
        EmployeeNetAssist.UpdateAward += a => award = a;
        AlnoLor.FmRequest.Send(FmCode.EmployeeComplete, "bli", 1, Friend, 7);
        Assert.True(Pump(() => award != null, 20000));
        Assert.Equal(-1, hired);
        Assert.Equal((Friend, 301, 200, Me), (award.EmployerID, award.ShopId, award.Count, award.EmployeeID));
        Assert.Empty(server.State.Works);
    }
}
