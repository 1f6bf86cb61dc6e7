using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using GameServer;
using UnityEngine;

public class SocialTests : Scene
{
    const long Other = 300000003;

    // A player from before the socket flag, online at boot, past the tutorial and at the market level that opens the
    // chat and the friends (7), past the star tutorial of the way there.
    void Online(Action<LocalServer> before = null)
    {
        PlayerFromBefore();
        server = Program.StartServer();
        before?.Invoke(server);
        Assert.True(Program.Boot());
        Assert.True(Pump(() => SocketManager.IsOnline() && server.IsOnline(Me), 20000));
        PastTheTutorial();
        SVUIManager.Instance.CloseAllDialogs(false);
        SuperMarketMgr.AddPrise(MarketConfManager.instance.GetPriseDataByPriseLevel(7) - SuperMarketMgr.Instance.mPrise);
        EngineLoop.Run(3);
        PastTheTutorial();
        SVUIManager.Instance.CloseAllDialogs(false);    // the level's news
        Assert.True(EngineLoop.RunUntil(() => !SVUIManager.Instance.AnyOpenDialogs(), 100));
    }

    static T Open<T>() where T : Component
    {
        return SVUIManager.Instance.GetOpenDialogs().Select(d => d.GetComponent<T>()).Single(c => c != null);
    }

    // The friends button of the HUD, then a tab of the friends dialog (0 list, 1 invitations, 2 search).
    static T FriendsTab<T>(int tab) where T : Component
    {
        MarketHud.Instance.SendMessage("OnFriend");
        EngineLoop.Run(3);
        var panel = Open<FriendSystemPanel>();
        panel.GetComponentsInChildren<RalmeBex.TabSelect>()[tab].SendMessage("OnClick");
        return panel.GetComponentInChildren<T>();
    }

    // The HUD's mini chat opens the chat dialog.
    static NewChatDialog Chat()
    {
        HUDChatMiniUI.instance.OnMiniChatClicked();
        EngineLoop.Run(3);
        return Open<NewChatDialog>();
    }

    // Another player on a raw connection of their own (the game's socket client is one a process).
    internal sealed class RawPlayer : IDisposable
    {
        readonly TcpClient tcp = new TcpClient();
        public RawPlayer(LocalServer server, long uid)
        {
            tcp.ReceiveTimeout = 20000;
            tcp.Connect("127.0.0.1", server.SocketPort);
            Send(NetProtocols.LOGIN, new Wire().Long(uid).Str16("Other" + uid).Int(3).Str16("2"));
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
        Online();
        using var other = new RawPlayer(server, Other);
        other.Send(NetProtocols.FRIEND_INVITE, new Wire().Long(Me).Str16("AddQuestMsg"));
        Assert.True(Pump(() => server.State.Find(Me).Invites.Any(v => v.From == Other)));

        // The invitations tab lists it; its cell's accept button makes the two friends.
        var tab = FriendsTab<FriendInviteContent>(1);
        Assert.True(Pump(() => tab.itemList.Count == 1, 20000));
        tab.itemList[0].SendMessage("OnInviteAccepteClicked");
        Assert.True(Pump(() => FriendSystemManager.isFriend(Other), 20000));
        Assert.Contains(Other, server.State.Find(Me).Friends);
        Assert.Empty(server.State.Find(Me).Invites);
    }

    [Fact]
    public void FriendListShowsFriendsAndDeletingOneDropsIt()
    {
        Online();
        server.State.AddFriend(server.State.Find(Me), server.State.Get(Other));
        var list = FriendsTab<FriendListContent>(0);
        Assert.True(Pump(() => list.itemList.Count == 1, 20000));
        Assert.Equal("1|40", list.friendCountText.text);

        // The friend's details (the cell's tap): delete, confirmed.
        list.itemList[0].SendMessage("OnFriendDetails");
        Open<FriendDetails>().SendMessage("OnDelete");
        Open<SVGenericMultifunctionDialog>().PressButton(1);
        Assert.True(Pump(() => list.itemList.Count == 0, 20000));
        Assert.Empty(server.State.Find(Me).Friends);
        Assert.Empty(server.State.Find(Other).Friends);
    }

    [Fact]
    public void SearchedPlayerGetsAFriendInvitation()
    {
        Online();
        server.State.Get(Other).Name = "Bob";
        var tab = FriendsTab<FriendSearchContent>(2);

        // One's own id is not searched for.
        tab.input.text = Me.ToString();
        tab.SendMessage("OnSearch");
        Pump(() => false, 200);
        Assert.DoesNotContain(tab.itemList, c => c.Param.uid == Me);

        tab.input.text = Other.ToString();
        tab.SendMessage("OnSearch");
        Assert.True(Pump(() => tab.itemList.Count == 1 && tab.itemList[0].Param.uid == Other, 20000));
        var cell = tab.itemList[0];
        Assert.Equal("Bob", cell.nameText.text);
        cell.SendMessage("OnAddFriendButtonClicked");
        Open<FriendQuestMessage>().SendMessage("OnSend");
        Assert.True(Pump(() => server.State.Find(Other).Invites.Any(v => v.From == Me), 20000));
        Assert.True(Pump(() => cell.btnText.text == "Sent", 20000));
    }

    [Fact]
    public void WorldChatLineReachesTheOtherPlayer()
    {
        Online();
        using var other = new RawPlayer(server, Other);
        var dialog = Chat();
        dialog.msgInput.text = " hello market ";
        dialog.OnSend();

        var heard = new ChatMsg();
        heard.Deserialize(other.ReadModule(43));
        Assert.Equal("hello market", heard.msg);
        Assert.Equal((ulong)Me, heard.srcUserId);
        Assert.True(Pump(() => dialog.WorldChatPage.GetComponentsInChildren<NewChatMessageUIItem>().Any(m => m.MessageText.text == "hello market"), 20000));
        Assert.Equal("", dialog.msgInput.text);
    }

    [Fact]
    public void EmoticonTappedInTheChatGoesToTheWorld()
    {
        Online();
        using var other = new RawPlayer(server, Other);
        var dialog = Chat();
        dialog.SendMessage("OnEmot");
        var items = dialog.emotGo.grid.GetComponentsInChildren<EmoticonItem>();
        Assert.Equal(MarketConfManager.instance.marketChatEmojList.Select(e => e.namePrefix), items.Select(e => e.emoji));
        items[1].SendMessage("OnClick");
        var heard = new ChatMsg();
        heard.Deserialize(other.ReadModule(43));
        Assert.Equal(items[1].emoji, heard.msg);
    }

    [Fact]
    public void WorldLineFliesAcrossTheHudWhenDanmuIsOn()
    {
        Online();
        var dialog = Chat();
        dialog.SendMessage("DanmuOn");
        dialog.OnClose();
        EngineLoop.Run(3);

        using (var other = new RawPlayer(server, Other))
        {
            var w = new LTNet.DataStream();
            new ChatMsg { srcUserId = Other, srcName = "Bob", msg = "fresh milk here" }.Serialize(w);
            other.Send(NetProtocols.WORLD_CHAT_SEND, new Wire().Raw(w.ToArray()));
            Assert.True(Pump(() => DanmuPoolMgr.Instance.allpoolsObjects.Count == 1, 20000));
        }
        var flying = DanmuPoolMgr.Instance.allpoolsObjects[0].GetComponent<RalmeBex.FamilyChatDanmu>();
        Assert.Equal("fresh milk here", flying.lable.text);
        Assert.Contains(HUDChatMiniUI.instance.GetComponentsInChildren<HUDChatMiniUICell>(), c => (c.MessageText.text ?? "").Contains("fresh milk here"));
    }

    [Fact]
    public void FamilyPageOfTheChatShowsTheFamilysLinesAndSaysOnesOwn()
    {
        Online();
        var family = server.State.CreateFamily(server.State.Get(Other), "Bears");
        server.State.JoinFamily(server.State.Find(Me), family.Id);
        using var other = new RawPlayer(server, Other);
        other.Send(NetProtocols.FAMILY_CHAT_SEND, new Wire().Str16(new ChatMsg { srcUserId = Other, srcName = "Bob", msg = "bears meet at noon" }.ToString()));
        Assert.True(Pump(() => family.Chat.Count == 1, 20000));

        // The player's family is known once its panel has been opened from the family's house.
        TapTheFamilyHouse();
        Assert.True(Pump(() => RalmeBex.FamilyInfoMgr.Instance.mFamilyInfo.id == family.Id, 20000));
        SVUIManager.Instance.CloseAllDialogs(false);
        EngineLoop.Run(3);

        // The chat's family tab lists the family's earlier line; a line said there reaches the family.
        var dialog = Chat();
        dialog.GetComponentsInChildren<RalmeBex.TabSelect>()[1].SendMessage("OnClick");
        Assert.True(Pump(() => dialog.FamilyChatPage.GetComponentsInChildren<NewChatMessageUIItem>().Any(m => m.MessageText.text == "bears meet at noon"), 20000));
        dialog.msgInput.text = "coming";
        dialog.OnSend();
        Assert.Equal("coming", ChatMsg.Parse(other.ReadModule(822).ReadString16()).msg);
        Assert.Contains(dialog.FamilyChatPage.GetComponentsInChildren<NewChatMessageUIItem>(), m => m.MessageText.text == "coming");
    }

    [Fact]
    public void EnteringWorldChatShowsTheEarlierLines()
    {
        // Said before the player came.
        Online(game =>
        {
            using var other = new RawPlayer(game, Other);
            var w = new LTNet.DataStream();
            new ChatMsg { srcUserId = Other, srcName = "Bob", msg = "anyone selling milk?" }.Serialize(w);
            other.Send(NetProtocols.WORLD_CHAT_SEND, new Wire().Raw(w.ToArray()));
            other.ReadModule(43);
        });

        // The HUD's mini chat, shown at the chat's level, enters the world chat: the chat dialog lists the line.
        Assert.True(Pump(() => ChatManager.Instance.WorldMsgDatas.Count == 1, 20000));
        var line = Assert.Single(Chat().WorldChatPage.GetComponentsInChildren<NewChatMessageUIItem>());
        Assert.Equal(("Bob", "anyone selling milk?"), (line.NameText.text, line.MessageText.text));
    }

    // A friend's private line waits unread in the player's chats. A family member's card (the family's house, the member's
    // head) opens the member's info, whose message button opens the private chats: the friend's row shows the line unread,
    // its chat (once the server tells that the friend is online) lists it, and a line said there reaches the friend.
    [Fact]
    public void PrivateChatFromAFamilyMembersCardReachesTheFriend()
    {
        Online();
        var family = server.State.CreateFamily(server.State.Get(Me), "Bears");
        server.State.JoinFamily(server.State.Get(Other), family.Id);
        server.State.AddFriend(server.State.Find(Me), server.State.Get(Other));
        using var other = new RawPlayer(server, Other);
        var said = new ChatMsg { srcUserId = Other, dstUserId = Me, srcName = "Bob", msg = "hi there" };
        other.Send(NetProtocols.PRIVATE_MESSAGE, new Wire().Long(Me).Byte(FmMessage.MSG_TYPE_CHAT).Str16(said.ToString()));
        Assert.True(Pump(() => ChatManager.Instance.GetMsgData(Other) != null, 20000));

        TapTheFamilyHouse();
        Assert.True(Pump(() => SVUIManager.Instance.GetOpenDialogs().Any(d => d.GetComponent<RalmeBex.FamilyMainPanel>() != null), 20000));
        var members = Open<RalmeBex.FamilyMainPanel>();
        members.memberBtn.SendMessage("OnClick");
        Assert.True(Pump(() => members.chengyuan.grid.GetComponentsInChildren<FamilyMemberItem>().Length == 2, 20000));
        members.chengyuan.grid.GetComponentsInChildren<FamilyMemberItem>().Single(m => m.role.id == Other).SendMessage("HeadClick");
        Open<FriendInfoDialogScript>().SendMessage("OnPrivateChat");
        EngineLoop.Run(3);
        var chats = Open<FriendMainDialog>().chatHistoryScript;
        Func<PrivateChatItemScript[]> rows = () => chats.chatGrid.GetComponentsInChildren<PrivateChatItemScript>();
        Assert.True(Pump(() => rows().Length == 1, 20000));        // (listed as the dialog starts)
        Open<FriendMainDialog>().privateChatTab.SendMessage("OnClick");
        Assert.True(Pump(() => rows().Length == 1, 20000));
        Assert.Equal(("Other" + Other, "1"), (rows()[0].playerName.text, rows()[0].unreadNum.text));

        rows()[0].SendMessage("OnChat");
        Assert.True(Pump(() => SVUIManager.Instance.GetOpenDialogs().Any(d => d.GetComponent<PrivateChatDialog>() != null), 20000));
        var chat = Open<PrivateChatDialog>();
        Assert.Equal("hi there", chat.grid.GetComponentInChildren<ChatItemScript>().contentLabel.text);
        Assert.Equal(0, ChatManager.Instance.GetMsgData(Other).unreadNum);
        chat.msgInput.text = "hello bob";
        chat.SendMessage("OnSend");
        var heard = other.ReadModule(47);
        Assert.Equal(((ulong)Me, (ulong)Other), (heard.ReadUInt64(), heard.ReadUInt64()));
        heard.ReadByte();
        Assert.Equal("hello bob", ChatMsg.Parse(heard.ReadString16()).msg);
        Assert.Equal(new[] { "hi there", "hello bob" }, chat.grid.GetComponentsInChildren<ChatItemScript>().Select(c => c.contentLabel.text));
    }

    // The family's house, then the family list's create button: the creation dialog, asked for a name.
    static RalmeBex.FamilyCreatePanel CreateFamily(string name)
    {
        TapTheFamilyHouse();
        Assert.True(Pump(() => SVUIManager.Instance.GetOpenDialogs().Any(d => d.GetComponent<RalmeBex.FamilyListPanel>() != null), 20000));
        Open<RalmeBex.FamilyListPanel>().SendMessage("OnCreateFamily");
        EngineLoop.Run(2);
        var panel = Open<RalmeBex.FamilyCreatePanel>();
        panel.nameInput.text = name;
        panel.SendMessage("OnSend");
        return panel;
    }

    // A player's save on the device with the 320 keys that a family's creation asks.
    const string Keys320 = "{\"SVPlayer\":{\"currency\":{\"key\":320}}}";

    // The player's level reached by the xp it needs.
    static void ReachLevel(int level)
    {
        InventoryHelper.Currency.Add("xp", SVProtoDatabase.GetProtoLevelForLevel(level).xpRequirement - InventoryHelper.Currency.GetCount("xp"), "test");
        while (SVLevelManager.Instance.Level < level) SVLevelManager.Instance.CheckLevelUp();
    }

    [Fact]
    public void CreatedFamilyOpensAsTheLeadersFamily()
    {
        Online(_ => SavedOnThisDevice(Keys320));
        ReachLevel(5);
        CreateFamily("Bears");

        Assert.True(Pump(() => SVUIManager.Instance.GetOpenDialogs().Any(d => d.GetComponent<RalmeBex.FamilyMainPanel>() != null), 20000));
        Assert.Equal("Bears", Open<RalmeBex.FamilyMainPanel>().info.familyName.text);
        var family = Assert.Single(server.State.Families.Values);
        Assert.Equal(Me, family.Leader);
        Assert.Equal(20, InventoryHelper.Currency.GetCount("key"));
    }

    [Fact]
    public void FamilyCreationNeedsLevelFiveAndAFreeName()
    {
        Online(_ => SavedOnThisDevice(Keys320));
        server.State.CreateFamily(server.State.Get(Other), "Bears");
        ReachLevel(4);

        // Below level 5 nothing is asked of the server.
        var panel = CreateFamily("Cubs");
        Pump(() => false, 300);
        Assert.Single(server.State.Families);

        // A taken name: the server refuses, no keys are taken.
        ReachLevel(5);
        panel.nameInput.text = "Bears";
        panel.SendMessage("OnSend");
        Pump(() => false, 300);
        Assert.Single(server.State.Families);
        Assert.Equal(0, server.State.Find(Me).FamilyId);
        Assert.Equal(320, InventoryHelper.Currency.GetCount("key"));
    }

    // Short of the keys, the creation offers the cash gift (as often a day as the gift's count allows): also on the day after
    // a day of offers.
    [Fact]
    public void FamilyCreationShortOfKeysOffersTheCashGiftOnTheNextDay()
    {
        Online();
        PlayerPrefs.SetString("gift3datetime", DateTime.Now.AddDays(-1).ToString());
        PlayerPrefs.SetInt("gift3time", 3);
        ReachLevel(5);
        Assert.True(InventoryHelper.Currency.GetCount("key") < 300);
        var panel = CreateFamily("Bears");
        SVUIManager.Instance.CloseDialog(Open<GiftPackageDialog>().gameObject);
        EngineLoop.Run(2);

        panel.SendMessage("OnSend");
        Assert.Contains(SVUIManager.Instance.GetOpenDialogs(), d => d.GetComponent<GiftPackageDialog>() != null);
    }

    [Fact]
    public void RankAwardNoticeOffersItsBonusUntilCollected()
    {
        // The operator's weekly rank award waits for the player away: 2nd in the market level ranks.
        Online(s =>
        {
            (s.State.Get(Other).Prise, s.State.Get(Me).Prise) = (900, 100);
            s.AwardRanks();
        });
        Assert.True(Pump(() => NotifyManager.Instance.GetAllRankMessages().Count == 1, 20000));
        int coins = InventoryHelper.Currency.GetCount("coin"), keys = InventoryHelper.Currency.GetCount("key");

        // The HUD's rank button opens the ranks with the award of the market's ranks; the tap collects it: the coins and
        // keys fly to the player and the notice goes.
        MarketHud.Instance.SendMessage("OnPaimingClick");
        EngineLoop.Run(3);
        var award = Open<RankAwardPanle>();
        Assert.Equal(new[] { ("coin", 8000), ("key", 30) }, award.conf.bonus.Select(b => (b.key, b.amount)));
        award.GetComponent<SVDialog>().dialogScrim.SendMessage("OnClick");
        Assert.Empty(NotifyManager.Instance.GetAllRankMessages());
        EngineLoop.Run(300);
        Assert.Equal((coins + 8000, keys + 30), (InventoryHelper.Currency.GetCount("coin"), InventoryHelper.Currency.GetCount("key")));
    }
}
