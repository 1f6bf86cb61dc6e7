using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using GameServer;
using UnityEngine;

public class SocialTests : Scene, IDisposable
{
    const long Me = 300000002, Other = 300000003;
    readonly LocalServer server = StartServer();

    public SocialTests()
    {
        FriendSystemManager.FriendList.Clear();
        FriendSystemManager.InviteRequestList.Clear();
    }

    public new void Dispose()
    {
        server.Stop();
        base.Dispose();
    }

    // A dialog prefab as shipped: its script on the loaded dialog, serialized fields blank.
    static T Prefab<T>(string path) where T : Component
    {
        var c = Resources.Load<SVDialog>(path).gameObject.AddComponent<T>();
        Placeholders.Fill(c);
        return c;
    }

    // Another player on a raw connection of their own (the game's socket client is one a process).
    internal sealed class RawPlayer : IDisposable
    {
        readonly TcpClient tcp = new TcpClient();
        public RawPlayer(LocalServer server, long uid)
        {
            tcp.ReceiveTimeout = 5000;
            tcp.Connect("127.0.0.1", server.SocketPort);
            Send(1704448, new Wire().Long(uid).Str16("Other" + uid).Int(3).Str16("2"));
            new Wire(ReadFrame()).Byte();
        }
        public void Send(uint id, Wire body)
        {
            byte[] payload = new Wire().UInt(0).UInt(id).Raw(body.ToArray()).ToArray();
            byte[] frame = new Wire().Int(payload.Length).Raw(payload).ToArray();
            tcp.GetStream().Write(frame, 0, frame.Length);
        }
        // The data of the next answer whose first UI module has this code.
        public LTNet.DataStream ReadModule(int code)
        {
            while (true)
            {
                var r = new Wire(ReadFrame());
                if (r.Byte() != 2) continue;
                r.Byte();
                r.UInt();
                if (r.Byte() == 0) continue;
                r.Short();
                if (r.Short() == code) return new LTNet.DataStream(r.Rest());
            }
        }
        public byte[] ReadFrame()
        {
            var s = tcp.GetStream();
            int len = new Wire(Read(s, 4)).Int();
            return Read(s, len);
        }
        static byte[] Read(Stream s, int n)
        {
            var b = new byte[n];
            for (int got = 0, k; got < n; got += k)
                if ((k = s.Read(b, got, n - got)) <= 0) throw new EndOfStreamException();
            return b;
        }
        public void Dispose() { tcp.Close(); }
    }

    [Fact]
    public void FriendInvitationArrivesAndAcceptingMakesFriends()
    {
        Online(server, Me);
        var other = new RawPlayer(server, Other);
        other.Send(657667, new Wire().Long(Me).Str16("AddQuestMsg"));
        Assert.True(Pump(() => FriendSystemManager.InviteRequestList.Any(f => f.uid == (ulong)Other)));

        // The invitations tab lists it; its cell's accept button makes the two friends.
        var tab = Make<FriendInviteContent>();
        tab.CellPrefab = Make<FriendSystemCell>().gameObject;
        Assert.True(Pump(() => tab.itemList.Count == 1));
        tab.itemList[0].OnInviteAccepteClicked();
        Assert.True(Pump(() => FriendSystemManager.isFriend((ulong)Other)));
        Assert.Contains(Other, server.State.Find(Me).Friends);
        Assert.Empty(server.State.Find(Me).Invites);
        other.Dispose();
    }

    [Fact]
    public void FriendListShowsFriendsAndDeletingOneDropsIt()
    {
        Online(server, Me);
        server.State.AddFriend(server.State.Find(Me), server.State.Get(Other));
        var list = Make<FriendListContent>();
        list.CellPrefab = Make<FriendSystemCell>().gameObject;
        Assert.True(Pump(() => list.itemList.Count == 1));
        Assert.Equal("1|40", list.friendCountText.text);

        var details = Make<FriendDetails>();
        details.SetUp(list.itemList[0].Param);
        details.SendMessage("OnDelete");
        SVUIManager.Instance.GetOpenDialogs().Select(d => d.GetComponent<SVGenericMultifunctionDialog>()).Single(d => d != null).PressButton(1);
        Assert.True(Pump(() => list.itemList.Count == 0));
        Assert.Empty(server.State.Find(Me).Friends);
        Assert.Empty(server.State.Find(Other).Friends);
    }

    [Fact]
    public void SearchedPlayerGetsAFriendInvitation()
    {
        Online(server, Me);
        server.State.Get(Other).Name = "Bob";
        Prefab<FriendQuestMessage>("uiprefabfolder/FriendQuestMessage");
        var tab = Make<FriendSearchContent>();
        tab.CellPrefab = Make<FriendSystemCell>().gameObject;

        // One's own id is not searched for.
        tab.input.text = Me.ToString();
        tab.OnSearch();
        Pump(() => false, 200);
        Assert.DoesNotContain(tab.itemList, c => c.Param.uid == (ulong)Me);

        tab.input.text = Other.ToString();
        tab.OnSearch();
        Assert.True(Pump(() => tab.itemList.Count == 1 && tab.itemList[0].Param.uid == (ulong)Other));
        var cell = tab.itemList[0];
        Assert.Equal("Bob", cell.nameText.text);
        cell.OnAddFriendButtonClicked();
        SVUIManager.Instance.GetOpenDialogs().Single(d => d.GetComponent<FriendQuestMessage>() != null).SendMessage("OnSend");
        Assert.True(Pump(() => server.State.Find(Other).Invites.Any(v => v.From == Me)));
        Assert.True(Pump(() => cell.btnText.text == "Sent"));
    }

    [Fact]
    public void WorldChatLineReachesTheOtherPlayer()
    {
        Online(server, Me);
        var other = new RawPlayer(server, Other);
        var dialog = Make<NewChatDialog>();
        dialog.FamilyChatPage.SetActive(false);
        dialog.msgInput.text = " hello market ";
        dialog.OnSend();

        var heard = new ChatMsg();
        heard.Deserialize(other.ReadModule(43));
        Assert.Equal("hello market", heard.msg);
        Assert.Equal((ulong)Me, heard.srcUserId);
        Assert.True(Pump(() => ChatManager.Instance.WorldMsgDatas.Any(d => d.msgs[0].content == "hello market")));
        Assert.Equal("", dialog.msgInput.text);
        other.Dispose();
    }

    [Fact]
    public void EmoticonTappedInTheChatGoesToTheWorld()
    {
        Online(server, Me);
        var other = new RawPlayer(server, Other);
        var dialog = Make<NewChatDialog>();
        dialog.FamilyChatPage.SetActive(false);
        var go = new GameObject("EmoticonPanel");
        go.SetActive(false);
        var emoticons = go.AddComponent<EmoticonPanel>();
        Placeholders.Fill(emoticons);
        emoticons.prefab = Make<EmoticonItem>().gameObject;
        go.SetActive(true);

        var items = emoticons.grid.GetComponentsInChildren<EmoticonItem>();
        Assert.Equal(MarketConfManager.instance.marketChatEmojList.Select(e => e.namePrefix), items.Select(e => e.emoji));
        items[1].SendMessage("OnClick");
        var heard = new ChatMsg();
        heard.Deserialize(other.ReadModule(43));
        Assert.Equal(items[1].emoji, heard.msg);
        other.Dispose();
    }

    [Fact]
    public void WorldLineFliesAcrossTheHudWhenDanmuIsOn()
    {
        Online(server, Me);
        SuperMarketMgr.Instance.mPrise = 3000;    // the chat opens at prosperity level 7
        Spawn<FamilyChatManager>();
        GlobalDammuManager.WorldDammuSwitchState = 1;
        DanmuPoolMgr.Instance.allpoolsObjects.Clear();
        var danmu = Make<GlobalDammuManager>();
        danmu.CaiseDanmu = Make<RalmeBex.FamilyChatDanmu>().gameObject;
        var hud = Make<HUDChatMiniUI>();
        Placeholders.Fill(hud.HUDChatMiniUICellPrefab);
        EngineLoop.Step();
        Pump(() => false, 200);

        using (var other = new RawPlayer(server, Other))
        {
            var w = new LTNet.DataStream();
            new ChatMsg { srcUserId = (ulong)Other, srcName = "Bob", msg = "fresh milk here" }.Serialize(w);
            other.Send(656904, new Wire().Raw(w.ToArray()));
            Assert.True(Pump(() => DanmuPoolMgr.Instance.allpoolsObjects.Count == 1));
        }
        var flying = DanmuPoolMgr.Instance.allpoolsObjects[0].GetComponent<RalmeBex.FamilyChatDanmu>();
        Assert.Equal("fresh milk here", flying.lable.text);
        Assert.Contains(hud.GetComponentsInChildren<HUDChatMiniUICell>(), c => (c.MessageText.text ?? "").Contains("fresh milk here"));
        SuperMarketMgr.Instance.mPrise = 0;
    }

    [Fact]
    public void EnteringWorldChatShowsTheEarlierLines()
    {
        using (var other = new RawPlayer(server, Other))
        {
            var w = new LTNet.DataStream();
            new ChatMsg { srcUserId = (ulong)Other, srcName = "Bob", msg = "anyone selling milk?" }.Serialize(w);
            other.Send(656904, new Wire().Raw(w.ToArray()));
            other.ReadModule(43);
        }
        Online(server, Me);
        ChatManager.Instance.ClearChatData();
        NewChatManager.Instance.TryEnterWorldChatRoom(true);

        Assert.True(Pump(() => ChatManager.Instance.WorldMsgDatas.Count == 1));
        var line = ChatManager.Instance.WorldMsgDatas[0];
        Assert.Equal("Bob", line.name);
        Assert.Equal("anyone selling milk?", line.msgs[0].content);
    }

    [Fact]
    public void CreatedFamilyShowsInTheServersFamilyList()
    {
        Online(server, Me);
        Spawn<GameProtoDatabase>();
        EngineLoop.Step();
        InventoryHelper.Currency.Add("level", 5, "test");
        InventoryHelper.Currency.Add("key", 320, "test");
        var panel = Make<RalmeBex.FamilyCreatePanel>();
        EngineLoop.Step();
        panel.nameInput.text = "Bears";
        panel.SendMessage("OnSend");

        var list = LTComm.Singleton<DorroLio.RankMgr>.Instance.mRankList[RankType.FAMILYLEVEL];
        Assert.True(Pump(() => list.Cast<RalmeBex.FamilyRank>().Any(f => f.familyName == "Bears")));
        var family = Assert.Single(server.State.Families.Values);
        Assert.Equal(Me, family.Leader);
        Assert.Equal(20, InventoryHelper.Currency.GetCount("key"));
    }

    [Fact]
    public void PrivateChatGoesBothWaysBetweenFriends()
    {
        Online(server, Me);
        var other = new RawPlayer(server, Other);
        var chat = Make<PrivateChatScript>();
        var row = Make<ChatItemScript>();
        chat.chatItemPrefab = row.gameObject;
        chat.Setup(new FriendInfo { id = Other.ToString(), name = "Bob", online = true }, null);

        // A line from the friend shows in the open chat.
        var said = new ChatMsg { srcUserId = (ulong)Other, dstUserId = (ulong)Me, srcName = "Bob", msg = "hi there" };
        other.Send(656905, new Wire().Long(Me).Byte(FmMessage.MSG_TYPE_CHAT).Str16(said.ToString()));
        Assert.True(Pump(() => chat.grid.GetComponentsInChildren<ChatItemScript>().Length == 1));
        Assert.Equal("hi there", chat.grid.GetComponentInChildren<ChatItemScript>().contentLabel.text);
        Assert.Equal(1, ChatManager.Instance.GetMsgData((ulong)Other).unreadNum);

        // The answer reaches the friend.
        chat.msgInput.text = "hello Bob";
        chat.SendMessage("OnSend");
        var heard = other.ReadModule(47);
        Assert.Equal((ulong)Me, heard.ReadUInt64());
        Assert.Equal((ulong)Other, heard.ReadUInt64());
        heard.ReadByte();
        Assert.Equal("hello Bob", ChatMsg.Parse(heard.ReadString16()).msg);
        Assert.Equal(2, chat.grid.GetComponentsInChildren<ChatItemScript>().Length);
        other.Dispose();
    }

    [Fact]
    public void FamilyCreationNeedsLevelFiveAndAFreeName()
    {
        Online(server, Me);
        Spawn<GameProtoDatabase>();
        EngineLoop.Step();
        server.State.CreateFamily(server.State.Get(Other), "Bears");
        InventoryHelper.Currency.Add("level", 4, "test");
        InventoryHelper.Currency.Add("key", 320, "test");
        var panel = Make<RalmeBex.FamilyCreatePanel>();
        EngineLoop.Step();

        // Below level 5 nothing is asked of the server.
        panel.nameInput.text = "Cubs";
        panel.SendMessage("OnSend");
        Pump(() => false, 300);
        Assert.Single(server.State.Families);

        // A taken name: the server refuses, no keys are taken.
        InventoryHelper.Currency.Add("level", 1, "test");
        panel.nameInput.text = "Bears";
        panel.SendMessage("OnSend");
        Pump(() => false, 300);
        Assert.Single(server.State.Families);
        Assert.Equal(0, server.State.Find(Me).FamilyId);
        Assert.Equal(320, InventoryHelper.Currency.GetCount("key"));
    }

    [Fact]
    public void RankAwardNoticeOffersItsBonusUntilCollected()
    {
        // The server's weekly rank notice waits for the player: 2nd in the farm level ranks.
        NotifyManager.Instance.RemoveRankMessage();
        server.State.Get(Me).PendingMessages.Add(new Wire().Long(0).Long(Me).Byte(FmMessage.MSG_TYPE_RANK).Str16("1|2").ToArray());
        Online(server, Me);
        Assert.True(Pump(() => NotifyManager.Instance.GetAllRankMessages().Count == 1));

        var list = Make<RankAwardList>();
        list.rankItem = Make<RankAward>().gameObject;
        Placeholders.Fill(list.awardPrefab.gameObject.AddComponent<RankAwardPanle>());
        EngineLoop.Step();
        var award = Assert.Single(list.bonusGrid.GetComponentsInChildren<RankAward>());
        Assert.Equal("领取农场等级排行奖励", award.bonusLabel.text);
        Assert.Equal(new[] { "coin", "key" }, award._conf.bonus.Select(b => b.key));

        // Its dialog collects the bonus: the coins and keys fly to the player and the notice goes.
        Spawn<GameProtoDatabase>();
        new GameObject("UI Camera", typeof(Camera), typeof(UICamera));
        award.SendMessage("OnClick");
        var panel = SVUIManager.Instance.GetOpenDialogs().Select(d => d.GetComponent<RankAwardPanle>()).Single(p => p != null);
        panel.OnCollect(null);
        Assert.Empty(NotifyManager.Instance.GetAllRankMessages());
        EngineLoop.Run(300);
        Assert.Equal(5000, InventoryHelper.Currency.GetCount("coin"));
        Assert.Equal(20, InventoryHelper.Currency.GetCount("key"));
    }

    [Fact]
    public void CreatedAllianceIsFoundWhenBrowsing()
    {
        var game = Boot();
        AllianceInfo.Create("Knights", "we trade", "alliancesFlag_03", 0, "en", false, null);
        Assert.True(Pump(() => game.Dapi.Guilds.Count == 1, 20000));
        // A taken name makes no second guild.
        AllianceInfo.Create("Knights", "again", "alliancesFlag_04", 0, "en", false, null);
        Pump(() => false, 300);

        System.Collections.Generic.List<AllianceInfo> found = null;
        AllianceManager.BrowseByKnights("*", 0, 10, (cba, list) => found = list);
        Assert.True(Pump(() => found != null, 20000));
        var alliance = Assert.Single(found);
        Assert.Equal("Knights", alliance.Name);
        Assert.Equal("alliancesFlag_03", alliance.BannerIcon);
    }

    [Fact]
    public void MotdShowsTheCardsTheLevelAllowsUntilClosed()
    {
        Spawn<GameProtoDatabase>();
        EngineLoop.Step();
        var motd = Spawn<MotdManager>();
        EngineLoop.Step();
        SVEntityChunkManager.RaiseAllEntitiesLoaded();
        EngineLoop.Step();
        Assert.Equal(new[] { "MOTD_Welcome" }, motd.ActiveCards.Select(c => c.id));
        Assert.Equal("MOTD_Welcome", motd.ActiveAutopopCard.id);

        // Reaching level 3 brings the next card; a closed card rests for its cooldown.
        InventoryHelper.Currency.Add("xp", 100, "test");
        SVLevelManager.Instance.CheckLevelUp();
        EngineLoop.Step();
        Assert.Equal(new[] { "MOTD_Welcome", "MOTD_FarmersMarket" }, motd.ActiveCards.Select(c => c.id));
        motd.BeginManualCooldown(motd.ActiveCards[0]);
        Assert.Equal(new[] { "MOTD_FarmersMarket" }, motd.ActiveCards.Select(c => c.id));
    }
}
