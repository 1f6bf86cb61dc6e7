/*
 * Holds the client-side state of one guild, called an alliance here, and wraps the guild service
 * calls that read and change it. An instance is built from full guild data, basic guild data or an
 * invite payload. The load methods fill the properties and the Members and Requesters lists, then
 * enrich each entry from SocialManager and the "membersData" meta group before any completion
 * callback runs. Member actions call the service and, on success, notify the affected player and
 * raise AllianceManager events. Each refresh kind has its own five-second throttle timestamp, and
 * equality depends on Id alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYRINO.Dravalin.GuildsModelV2;
using CYRINO.Dravalin.GuildsV2;

public class AllianceInfo
{
    /// <summary>
    /// Attribute key for the description in EditDetails; the inviteStatus attribute key there is a
    /// literal instead.
    /// </summary>
    public const string kAttributeDescription = "description";

    /// <summary>
    /// Meta keys written by Create and EditDetails and read back by LoadMeta, so all three must use
    /// the same names for stored values to be found.
    /// </summary>
    public const string kMetaBanner = "banner";
    public const string kMetaLevelRequirement = "levelRequirement";
    public const string kMetaLanguage = "language";

    /// <summary>
    /// Every constructor allocates both lists before loading, because LoadMembers and
    /// LoadRequesters call Clear on them in place.
    /// </summary>
    public AllianceInfo(FullGuildDataModel data)
    {
        Members = new List<AllianceMemberInfo>();
        Requesters = new List<AllianceMemberInfo>();
        LoadFullGuild(data);
    }

    public AllianceInfo(GuildDataModel data)
    {
        Members = new List<AllianceMemberInfo>();
        Requesters = new List<AllianceMemberInfo>();
        LoadGuild(data);
    }

    /// <summary>
    /// Fills only the leader flag, Id, Name and BannerIcon; every other property keeps its default.
    /// Each GetOrDefault falls back to the property's current default when the key is absent.
    /// </summary>
    public AllianceInfo(Dictionary<string, object> inviteJson)
    {
        Members = new List<AllianceMemberInfo>();
        Requesters = new List<AllianceMemberInfo>();
        LocalPlayerIsLeader = inviteJson.GetOrDefault("senderIsLeader", LocalPlayerIsLeader);
        Id = inviteJson.GetOrDefault("guildId", Id);
        Name = inviteJson.GetOrDefault("allianceName", Name);
        BannerIcon = inviteJson.GetOrDefault("allianceBanner", BannerIcon);
    }

    public string BannerIcon { get; private set; }

    /// <summary>
    /// Built from Id on each read; for example Id "abc" gives "guild_abc_chat".
    /// </summary>
    public string ChatConversationId
    {
        get { return FormatChatConversationId(Id); }
    }

    public string Description { get; private set; }

    public string Id { get; private set; }

    public GuildInviteStatus InviteStatus { get; private set; }

    public long KnightsDonated { get; private set; }

    public string Language { get; private set; }

    public DateTime LastUpdated { get; private set; }

    public long LevelRequirement { get; private set; }

    /// <summary>
    /// Searches Members by the local player's id as a string. It returns null when that player is
    /// not in the list, as with an invite-built instance whose Members is empty.
    /// </summary>
    public AllianceMemberInfo LocalPlayer
    {
        get
        {
            if (Members == null)
            {
                return null;
            }

            var myId = SVGameManager.PlayerID.ToString();
            return Members.FirstOrDefault(x => x.Id == myId);
        }
    }

    public long MemberCount { get; private set; }

    /// <summary>
    /// Public lists that the load methods clear and refill in place, so any reference held
    /// elsewhere sees each reload.
    /// </summary>
    public List<AllianceMemberInfo> Members;

    public string Name { get; private set; }

    public List<AllianceMemberInfo> Requesters;

    public long Stars { get; private set; }

    /// <summary>
    /// Throttle windows in seconds for Refresh, RefreshMembers and RefreshRequesters.
    /// </summary>
    private const int kSecondsBetweenAllowedFullFetch = 5;

    private const int kSecondsBetweenAllowedMembersFetch = 5;

    private const int kSecondsBetweenAllowedRequestersFetch = 5;

    /// <summary>
    /// These start at DateTime.MinValue, so the first call of each refresh kind always goes to the
    /// server.
    /// </summary>
    private DateTime nextAllowedFullFetch;

    private DateTime nextAllowedMembersFetch;

    private DateTime nextAllowedRequestersFetch;

    /// <summary>
    /// Gates RefreshRequesters. Within this class only the invite constructor assigns it.
    /// </summary>
    public bool LocalPlayerIsLeader;

    /// <summary>
    /// The result goes to the callback whether or not it succeeded; the notification and event
    /// happen only on success.
    /// </summary>
    public void AcceptRequest(string playerId, AllianceResultCallback callback)
    {
        Pending.PostRequestOrInvite(Id, playerId, cba =>
        {
            if (cba.Result == Result.SUCCESS)
            {
                SendNotificationToMember(playerId, AllianceNotificationType.JoinAccepted);
                AllianceManager.RaiseAllianceAcceptMember(Id);
            }

            if (callback != null)
            {
                callback(cba);
            }
        });
    }

    /// <summary>
    /// A private guild is created CLOSED and a public one OPEN. The caller's callback runs only
    /// after AllianceManager.Refresh finishes, and it receives the create result, not the refresh
    /// result.
    /// </summary>
    public static void Create(string name, string description, string bannerIcon, long levelRequirement, string language, bool privateGuild, Callback<CreatedObject<FullGuildDataModel>> callback)
    {
        Guild.Create(
            new GuildCreateParameters(name, description)
            {
                Meta = { { kMetaBanner, bannerIcon }, { kMetaLevelRequirement, levelRequirement }, { kMetaLanguage, language } },
                InviteStatus = privateGuild ? GuildInviteStatus.CLOSED : GuildInviteStatus.OPEN
            },
            cba =>
            {
                if (cba.Result == Result.SUCCESS)
                {
                    // levelRequirement is narrowed to int here, while the meta value stays a long.
                    AllianceManager.RaiseAllianceCreate(!privateGuild, (int)levelRequirement, language);
                }

                if (callback != null)
                {
                    AllianceManager.Refresh(result => callback(cba));
                }
            });
    }

    /// <summary>
    /// Removes the "LEADER" role. Unlike PromoteMember, it raises no AllianceManager event.
    /// </summary>
    public void DemoteMember(string playerId, AllianceResultCallback callback)
    {
        CYRINO.Dravalin.GuildsV2.Members.RemoveRole(Id, playerId, "LEADER", cba =>
        {
            if (cba.Result == Result.SUCCESS)
            {
                SendNotificationToMember(playerId, AllianceNotificationType.Demoted);
            }

            if (callback != null)
            {
                callback(cba);
            }
        });
    }

    public void DenyRequest(string playerId, AllianceResultCallback callback)
    {
        Pending.DeleteRequestOrInvite(Id, playerId, cba =>
        {
            if (cba.Result == Result.SUCCESS)
            {
                SendNotificationToMember(playerId, AllianceNotificationType.JoinDenied);
            }

            if (callback != null)
            {
                callback(cba);
            }
        });
    }

    /// <summary>
    /// A null description, banner or level requirement keeps the current value; for example, with
    /// null newLevelRequirement and LevelRequirement 10, meta receives 10. newLanguage is sent as
    /// given, even when null.
    /// </summary>
    public void EditDetails(string newDescription, string newBannerIcon, long? newLevelRequirement, string newLanguage, bool isPublic, AllianceResultCallback callback)
    {
        newDescription = newDescription ?? Description;
        newBannerIcon = newBannerIcon ?? BannerIcon;
        var levelReq = newLevelRequirement == null ? LevelRequirement : newLevelRequirement.Value;

        var attributes = new Dictionary<string, object>();
        attributes[kAttributeDescription] = newDescription;
        attributes["inviteStatus"] = isPublic ? "OPEN" : "CLOSED";

        var metadata = new Dictionary<string, object>();
        metadata[kMetaBanner] = newBannerIcon;
        metadata[kMetaLevelRequirement] = levelReq;
        metadata[kMetaLanguage] = newLanguage;

        //we need to guard against possible race condition, and can't do both operations together, so perform one after the other.
        Guild.Attributes.Put(Id, attributes, cba1 =>
        {
            // When the attribute write fails, the meta write is never attempted and the caller
            // gets that first failure.
            if (cba1.Result != Result.SUCCESS)
            {
                if (callback != null)
                {
                    callback(cba1);
                }

                return;
            }

            // Local properties change only when both writes succeed. If the attributes succeed and
            // the meta write fails, the server keeps the new description while the local
            // Description does not change.
            Guild.Meta.Put(Id, metadata, cba2 =>
            {
                if (cba2.Result == Result.SUCCESS)
                {
                    Description = newDescription;
                    BannerIcon = newBannerIcon;
                    LevelRequirement = levelReq;
                    Language = newLanguage;
                }

                if (callback != null)
                {
                    callback(cba2);
                }
            });
        });
    }

    /// <summary>
    /// Two instances are equal when their Ids match, however their other loaded data differs.
    /// </summary>
    public override bool Equals(object obj)
    {
        var other = obj as AllianceInfo;
        if (other == null)
        {
            return false;
        }

        //no need to check results from LoadFullGuild once we verify that the Ids are the same
        return other.Id == Id;
    }

    public static string FormatChatConversationId(string guildId)
    {
        return string.Format("guild_{0}_chat", guildId);
    }

    /// <summary>
    /// Hashes Id alone to match Equals, so it needs a non-null Id.
    /// </summary>
    public override int GetHashCode()
    {
        return Id.GetHashCode();
    }

    /// <summary>
    /// Nothing is fetched when callback is null.
    /// </summary>
    public static void GetInfoFromServer(string guildId, Action<AllianceInfoFetchResult> callback)
    {
        if (callback != null)
        {
            Guild.GetWithFullInformation(guildId, cba => callback(new AllianceInfoFetchResult(cba)));
        }
    }

    /// <summary>
    /// The join event is raised before the request is sent, whatever its outcome. The callback runs
    /// after AllianceManager.Refresh completes and receives the join result.
    /// </summary>
    public void Join(AllianceResultCallback callback)
    {
        AllianceManager.RaiseAllianceRequestJoin(Id);
        Pending.PostRequestOrInvite(Id, null, cba =>
        {
            if (callback != null)
            {
                AllianceManager.Refresh(result => callback(cba));
            }
        });
    }

    /// <summary>
    /// First deletes the player's entry from the "membersData" meta group. Removal from the guild
    /// then runs regardless of that delete's result, because cba1 is never inspected.
    /// </summary>
    public void KickMember(string playerId, string playerName, AllianceResultCallback callback)
    {
        Guild.MetaGroup.Delete(Id, "membersData", playerId,
            cba1 => CYRINO.Dravalin.GuildsV2.Members.RemovePlayerFromGuild(Id, playerId, cba2 =>
            {
                if (cba2.Result == Result.SUCCESS)
                {
                    // The kick chat message needs a name, so it is skipped when playerName is
                    // null; the notification and event still happen.
                    if (playerName != null)
                    {
                        var msg = new AllianceChatMessage("playerKicked") { KickedName = playerName };
                        AllianceManager.SendCustomMessageToChat(Id, msg);
                    }

                    SendNotificationToMember(playerId, AllianceNotificationType.Kicked);
                    AllianceManager.RaiseAllianceEjectMember(Id);
                }

                if (callback != null)
                {
                    callback(cba2);
                }
            }));
    }

    /// <summary>
    /// Same two-step order as KickMember, keyed by the local player id. On success it also resets
    /// the manager's knights-donated count, then refreshes before calling back.
    /// </summary>
    public void Leave(AllianceResultCallback callback)
    {
        Guild.MetaGroup.Delete(Id, "membersData", SVGameManager.PlayerID.ToString(),
            cba1 =>
                CYRINO.Dravalin.GuildsV2.Members.RemovePlayerFromGuild(Id, null, cba2 =>
                {
                    if (cba2.Result == Result.SUCCESS)
                    {
                        AllianceManager.ResetKnightsDonated();
                        AllianceManager.RaiseAllianceQuit(Id);
                    }

                    if (callback != null)
                    {
                        AllianceManager.Refresh(result => callback(cba2));
                    }
                }));
    }

    /// <summary>
    /// A missing key leaves the previous value, so a reload without "stars" keeps the old Stars.
    /// </summary>
    private void LoadCurrencies(Dictionary<string, long> currencies)
    {
        long value;
        if (currencies.TryGetValue("stars", out value))
        {
            Stars = value;
        }

        if (currencies.TryGetValue("knightsDonated", out value))
        {
            KnightsDonated = value;
        }
    }

    private void LoadFullGuild(FullGuildDataModel data)
    {
        LoadGuild(data.Guild);
        LoadMembers(data.Members, null);
    }

    private void LoadGuild(GuildDataModel data)
    {
        Id = data.GuildId;
        Name = data.Name;
        Description = data.Description;
        MemberCount = data.MemberCount ?? 0;
        // The raw value is integer-divided by 1000 before conversion, so 1500 becomes 1; a missing
        // value becomes 0.
        LastUpdated = SVTime.ToLocalDateTime((data.LastUpdated ?? 0) / 1000);
        // A missing invite status counts as OPEN, and a missing member count counts as 0.
        InviteStatus = data.InviteStatus ?? GuildInviteStatus.OPEN;

        LoadMeta(data.Meta);
        LoadCurrencies(data.Currencies);
    }

    /// <summary>
    /// The completion chain runs in this order: rebuild the list, look up social details, fetch the
    /// "membersData" subset, then invoke callback. Because LoadFullGuild passes a null callback,
    /// Refresh reports completion before this chain ends.
    /// </summary>
    private void LoadMembers(GuildMembersDataModel guildMembersDataModel, Action callback)
    {
        Members.Clear();

        if (guildMembersDataModel != null && guildMembersDataModel.Members != null)
        {
            foreach (var user in guildMembersDataModel.Members)
            {
                Members.Add(new AllianceMemberInfo(Id, user));
            }
        }

        LookupPlayerDetails(Members, () =>
        {
            Guild.Meta.GetSubset(Id, "membersData", cba =>
            {
                // The subset maps member id to a stats dictionary. Members without an entry keep
                // whatever LookupPlayerDetails set, and members with one have their friend-level
                // Stars overwritten by the stored stars.
                if (cba.Result == Result.SUCCESS && cba.ResponseContainer.SingleItem.Data != null)
                {
                    var data = cba.ResponseContainer.SingleItem.Data.GetDictionary("membersData");
                    if (data != null)
                    {
                        foreach (var memberInfo in Members)
                        {
                            var memberData = data.GetDictionary(memberInfo.Id);
                            if (memberData != null)
                            {
                                memberInfo.Stars = memberData.GetOrDefault("stars", memberInfo.Stars);
                                memberInfo.KnightsDonated = memberData.GetOrDefault("knightsDonated", memberInfo.KnightsDonated);
                                memberInfo.PlayersThatLikeMe = memberData.GetOrDefault("playerLikes", memberInfo.PlayersThatLikeMe);
                            }
                        }
                    }
                }

                if (callback != null)
                {
                    callback();
                }
            });
        });
    }

    /// <summary>
    /// Banner and level requirement keep their previous values when absent, but a missing language
    /// always resets to "en_US".
    /// </summary>
    private void LoadMeta(Dictionary<string, object> meta)
    {
        BannerIcon = meta.GetOrDefault(kMetaBanner, BannerIcon);
        LevelRequirement = meta.GetOrDefault(kMetaLevelRequirement, LevelRequirement);
        Language = meta.GetOrDefault(kMetaLanguage, "en_US");
    }

    /// <summary>
    /// Same rebuild-then-lookup pattern as LoadMembers, without the "membersData" step.
    /// </summary>
    private void LoadRequesters(GuildPendingUsersDataModel guildPendingUsersDataModel, Action callback)
    {
        Requesters.Clear();

        if (guildPendingUsersDataModel != null && guildPendingUsersDataModel.Users != null)
        {
            foreach (var user in guildPendingUsersDataModel.Users)
            {
                Requesters.Add(new AllianceMemberInfo(Id, user));
            }
        }

        LookupPlayerDetails(Requesters, callback);
    }

    /// <summary>
    /// With no SocialManager instance, the callback runs immediately and the members get no
    /// FriendInfo.
    /// </summary>
    private void LookupPlayerDetails(IEnumerable<AllianceMemberInfo> playerKeys, Action callback)
    {
        if (SocialManager.Instance == null)
        {
            if (callback != null)
            {
                callback();
            }
        }
        else
        {
            LookupPlayerDetails2(playerKeys, callback);
        }
    }

    private void LookupPlayerDetails2(IEnumerable<AllianceMemberInfo> members, Action callback)
    {
        var socialManager = SocialManager.Instance;
        if (socialManager == null)
        {
            if (callback != null)
            {
                callback();
            }

            return;
        }

        // Collects the members that have no cached friend entry, keyed by id. A duplicate id in
        // the list makes Add throw.
        var todoMap = new Dictionary<string, AllianceMemberInfo>();
        foreach (var member in members)
        {
            var existingFriend = socialManager.GetFriendByPID(member.Id);
            if (existingFriend != null)
            {
                member.FriendInfo = existingFriend;
                // A friend's Level fills Stars only while Stars is still 0, so a value already set
                // is kept.
                if (member.Stars == 0)
                {
                    member.Stars = existingFriend.Level;
                }
            }
            else
            {
                todoMap.Add(member.Id, member);
            }
        }

        if (todoMap.Count > 0)
        {
            // Fetches all uncached ids in one batch. Ids still unknown afterwards stay without
            // FriendInfo, and the callback runs either way.
            socialManager.GetGameDataForFriends(todoMap.Keys.ToList(), () =>
            {
                foreach (var kvp in todoMap)
                {
                    var newFriend = socialManager.GetFriendByPID(kvp.Key);
                    if (newFriend != null)
                    {
                        var member = kvp.Value;
                        member.FriendInfo = newFriend;
                        if (member.Stars == 0)
                        {
                            member.Stars = newFriend.Level;
                        }
                    }
                }

                if (callback != null)
                {
                    callback();
                }
            });
        }
        else if (callback != null)
        {
            callback();
        }
    }

    public void PromoteMember(string playerId, AllianceResultCallback callback)
    {
        CYRINO.Dravalin.GuildsV2.Members.AddRole(Id, playerId, "LEADER", cba =>
        {
            if (cba.Result == Result.SUCCESS)
            {
                SendNotificationToMember(playerId, AllianceNotificationType.Promoted);
                AllianceManager.RaiseAlliancePromoteMember(Id);
            }

            if (callback != null)
            {
                callback(cba);
            }
        });
    }

    public void Refresh(AllianceResultCallback callback)
    {
        // Inside the throttle window, the caller gets a SUCCESS/NONE result without any request.
        if (DateTime.Now < nextAllowedFullFetch)
        {
            if (callback != null)
            {
                callback(new AllianceProgrammaticResultArgs(Result.SUCCESS, ResultCode.NONE));
            }

            return;
        }

        // The window is stamped before the request, so a failed fetch also blocks retries for five
        // seconds.
        nextAllowedFullFetch = DateTime.Now.AddSeconds(kSecondsBetweenAllowedFullFetch);

        Guild.GetWithFullInformation(Id, cba =>
        {
            if (cba.Result == Result.SUCCESS)
            {
                // Reloads the guild data and members in place on this instance.
                LoadFullGuild(cba.ResponseContainer.SingleItem);
            }

            if (callback != null)
            {
                callback(cba);
            }
        });
    }

    public void RefreshMembers(AllianceResultCallback callback)
    {
        if (DateTime.Now < nextAllowedMembersFetch)
        {
            if (callback != null)
            {
                callback(new AllianceProgrammaticResultArgs(Result.SUCCESS, ResultCode.NONE));
            }

            return;
        }

        nextAllowedMembersFetch = DateTime.Now.AddSeconds(kSecondsBetweenAllowedMembersFetch);

        CYRINO.Dravalin.GuildsV2.Members.Get(Id, cba =>
        {
            if (cba.Result == Result.SUCCESS)
            {
                // On success the callback waits until member enrichment finishes; on failure it is
                // called at once with the failed result.
                LoadMembers(cba.ResponseContainer.SingleItem, () =>
                {
                    if (callback != null)
                    {
                        callback(cba);
                    }
                });
            }
            else if (callback != null)
            {
                callback(cba);
            }
        });
    }

    /// <summary>
    /// Not throttled, and it refetches every member id even when it is cached. Only FriendInfo is
    /// replaced; Stars is never touched.
    /// </summary>
    public void RefreshMemberSummaryBlobs(Action callback)
    {
        var socialManager = SocialManager.Instance;

        if (socialManager == null)
        {
            if (callback != null)
            {
                callback();
            }
        }
        else
        {
            socialManager.GetGameDataForFriends(Members.Select(x => x.Id).ToList(), () =>
            {
                foreach (var member in Members)
                {
                    var newFriend = socialManager.GetFriendByPID(member.Id);
                    if (newFriend != null)
                    {
                        member.FriendInfo = newFriend;
                    }
                }

                if (callback != null)
                {
                    callback();
                }
            });
        }
    }

    public void RefreshRequesters(AllianceResultCallback callback = null, bool force = false)
    {
        // Without the leader flag, the caller gets a FAIL/TIMEOUT result and no request is made.
        if (!LocalPlayerIsLeader)
        {
            if (callback != null)
            {
                callback(new AllianceProgrammaticResultArgs(Result.FAIL, ResultCode.TIMEOUT));
            }

            return;
        }

        // force skips only the throttle check; the window is still reset below.
        if (!force && DateTime.Now < nextAllowedRequestersFetch)
        {
            if (callback != null)
            {
                callback(new AllianceProgrammaticResultArgs(Result.SUCCESS, ResultCode.NONE));
            }

            return;
        }

        nextAllowedRequestersFetch = DateTime.Now.AddSeconds(kSecondsBetweenAllowedRequestersFetch);

        // Only the first 30 pending users are loaded, so Requesters holds at most 30 entries.
        var currentOffset = 0; //we want to always get the first page
        var resultsPerPage = 30;
        Pending.Get(Id, currentOffset, resultsPerPage, false, cba =>
        {
            if (cba.Result == Result.SUCCESS)
            {
                // The callback runs only after the requesters' social details are looked up.
                LoadRequesters(cba.ResponseContainer.SingleItem, () =>
                {
                    if (callback != null)
                    {
                        callback(cba);
                    }
                });
            }
            else if (callback != null)
            {
                callback(cba);
            }
        });
    }

    /// <summary>
    /// The payload carries the notification type's enum name and this guild's Id, sent to the
    /// single player given by playerId.
    /// </summary>
    private void SendNotificationToMember(string playerId, AllianceNotificationType type)
    {
        var custom = new Dictionary<string, object>
        {
            { "allianceNotifType", type.ToString() },
            { "allianceNotifId", Id }
        };

        AllianceManager.EventMessenger.SendMessageTo(playerId, string.Empty, custom, null);
    }
}
