using System;
using System.Collections.Generic;
using UnityEngine;

// The heroes of the farm: the player's own (farm hands, knights, pets) and friends' knights invited for a day.
// Knows where each one explores (the prized-animal places, RuinBehavior), spawns and removes them,
// tells the friend walkers (UpdateFriHeros: 1 added, -1 removed) and saves who is on the farm.
public class HeroManager : MonoBehaviour, IUserBlobCallbacks2
{
    private static HeroManager _instance;

    public static HeroManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("HeroManager").AddComponent<HeroManager>();
            }
            return _instance;
        }
    }

    public event Action<int, HeroBehavior> UpdateFriHeros;

    // every hero on the farm by UniqueId
    public Dictionary<string, HeroBehavior> Heros = new Dictionary<string, HeroBehavior>();

    // where each friend's knight was last seen exploring
    private readonly Dictionary<string, string> lastLocation = new Dictionary<string, string>();

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        SVGameManager.Instance.RegisterComponentForUserBlob(this);
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public List<HeroBehavior> FriHeroList
    {
        get
        {
            List<HeroBehavior> list = new List<HeroBehavior>();
            foreach (HeroBehavior hero in Heros.Values)
            {
                if (hero != null && hero.IsFriend)
                {
                    list.Add(hero);
                }
            }
            return list;
        }
    }

    // The friends' knights visiting the farm.
    public List<HeroBehavior> VisitingHeroes
    {
        get { return FriHeroList.FindAll(v => v.ProtoData == null || v.ProtoData.heroType == HeroType.Knight); }
    }

    // Heroes that may be sent exploring: every hero on the farm but pets and expired guests.
    public IEnumerable<string> ExploreHeroes
    {
        get
        {
            List<string> ids = new List<string>();
            foreach (HeroBehavior hero in Heros.Values)
            {
                if (hero != null && (hero.ProtoData == null || !hero.ProtoData.IsPet) && hero.CurrentState != HeroState.EXPIRED)
                {
                    ids.Add(hero.UniqueId);
                }
            }
            return ids;
        }
    }

    public HeroBehavior GetHero(string uniqueId)
    {
        HeroBehavior hero;
        return uniqueId != null && Heros.TryGetValue(uniqueId, out hero) ? hero : null;
    }

    public ProtoHero GetProtoHero(string heroId)
    {
        return SVProtoDatabase.GetDataByTypeAndId<ProtoHero>(heroId);
    }

    public RuinBehavior GetRuin(string ruinId)
    {
        foreach (RuinBehavior ruin in FindObjectsOfType<RuinBehavior>())
        {
            ProtoRuin proto = ruin.ProtoData;
            if (proto != null && proto.id == ruinId)
            {
                return ruin;
            }
        }
        return null;
    }

    public RuinBehavior GetLocation(string locationId)
    {
        return GetRuin(locationId);
    }

    public HeroHouse GetHouse(string houseId)
    {
        foreach (HeroHouse house in FindObjectsOfType<HeroHouse>())
        {
            if (house.HouseId == houseId)
            {
                return house;
            }
        }
        return null;
    }

    // The heroes sent to this place (as the place records them).
    public List<string> GetHeroesAtLocation(string ruinId)
    {
        List<string> ids = new List<string>();
        RuinBehavior ruin = GetRuin(ruinId);
        if (ruin == null)
        {
            return ids;
        }
        System.Collections.IList heroes = ruin.GetBlobDataToSave()["heroes"] as System.Collections.IList;
        if (heroes != null)
        {
            foreach (object id in heroes)
            {
                ids.Add(Convert.ToString(id));
            }
        }
        return ids;
    }

    // Where the hero explores, or empty. A friend's knight back from exploring is spent.
    public string LocationOf(string uniqueId)
    {
        foreach (RuinBehavior ruin in FindObjectsOfType<RuinBehavior>())
        {
            ProtoRuin proto = ruin.ProtoData;
            if (proto != null && GetHeroesAtLocation(proto.id).Contains(uniqueId))
            {
                lastLocation[uniqueId] = proto.id;
                return proto.id;
            }
        }
        if (lastLocation.Remove(uniqueId))
        {
            HeroBehavior hero = GetHero(uniqueId);
            if (hero != null && hero.IsFriend)
            {
                hero.IsSpent = true;
                SVGameManager.RequestSaveUserBlob();
            }
        }
        return string.Empty;
    }

    // The hero the guide lets explore first: the first of the player's own heroes.
    public string GetHeroUnlockedWithRuin(string ruinId)
    {
        foreach (string id in ExploreHeroes)
        {
            HeroBehavior hero = GetHero(id);
            if (hero != null && !hero.IsFriend)
            {
                return id;
            }
        }
        return null;
    }

    // Unlocked heroes first, then by unlock level, then by id.
    public int CompareHero(string heroId1, string heroId2)
    {
        ProtoHero a = GetHero(heroId1) != null ? GetHero(heroId1).ProtoData : GetProtoHero(heroId1);
        ProtoHero b = GetHero(heroId2) != null ? GetHero(heroId2).ProtoData : GetProtoHero(heroId2);
        int levelA = a != null ? a.levelUnlock : int.MaxValue;
        int levelB = b != null ? b.levelUnlock : int.MaxValue;
        if (levelA != levelB)
        {
            return levelA.CompareTo(levelB);
        }
        return string.CompareOrdinal(heroId1, heroId2);
    }

    public void SpawnAndIntroduceLocalHero(string heroId)
    {
        if (GetHero(heroId) != null)
        {
            return;
        }
        Spawn(heroId, GetProtoHero(heroId), null, 0);
        SVGameManager.RequestSaveUserBlob();
    }

    // A friend's knight comes to the farm for a day.
    public void SpawnAndIntroduceFriend(FriendInfo info)
    {
        if (info == null || GetHero(info.id) != null)
        {
            return;
        }
        HeroBehavior hero = Spawn(info.id, FriendKnight(), info, SVTime.CurrentUnix() + HeroBehavior.InvitationSeconds);
        SVGameManager.RequestSaveUserBlob();
        if (UpdateFriHeros != null)
        {
            UpdateFriHeros(1, hero);
        }
    }

    public void DestroyHero(string uniqueId)
    {
        HeroBehavior hero = GetHero(uniqueId);
        if (hero == null)
        {
            return;
        }
        Heros.Remove(uniqueId);
        lastLocation.Remove(uniqueId);
        if (UpdateFriHeros != null)
        {
            UpdateFriHeros(-1, hero);
        }
        Destroy(hero.gameObject);
        SVGameManager.RequestSaveUserBlob();
    }

    static ProtoHero FriendKnight()
    {
        foreach (ProtoHero proto in SVProtoDatabase.GetDataByType<ProtoHero>().Values)
        {
            if (proto.heroType == HeroType.Knight)
            {
                return proto;
            }
        }
        return null;
    }

    HeroBehavior Spawn(string uniqueId, ProtoHero proto, FriendInfo friend, long invitationTime)
    {
        GameObject prefab = proto != null && !string.IsNullOrEmpty(proto.prefab) ? SVAssetManager.Load<GameObject>(proto.prefab) : null;
        GameObject go = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject();
        go.name = "Hero_" + uniqueId;
        HeroBehavior hero = go.GetComponent<HeroBehavior>();
        if (hero == null)
        {
            hero = go.AddComponent<HeroBehavior>();
        }
        hero.UniqueId = uniqueId;
        hero.ProtoData = proto;
        hero.FriInfo = friend;
        hero.InvitationTime = invitationTime;
        Heros[uniqueId] = hero;
        return hero;
    }

    public BlobSaveDictionary GetBlobDataToSave()
    {
        BlobSaveDictionary blob = new BlobSaveDictionary();
        foreach (HeroBehavior hero in Heros.Values)
        {
            if (hero == null)
            {
                continue;
            }
            BlobSaveDictionary entry = new BlobSaveDictionary();
            entry.Add("proto", hero.ProtoData != null ? hero.ProtoData.id : string.Empty);
            entry.Add("friend", hero.IsFriend);
            entry.Add("name", hero.IsFriend ? hero.FriInfo.name : string.Empty);
            entry.Add("invitation", hero.InvitationTime);
            entry.Add("spent", hero.IsSpent);
            blob.Add(hero.UniqueId, entry);
        }
        return blob;
    }

    public void RestoreFromBlobData(Dictionary<string, object> dictionary)
    {
        foreach (KeyValuePair<string, object> saved in dictionary)
        {
            Dictionary<string, object> entry = saved.Value as Dictionary<string, object>;
            if (entry == null || GetHero(saved.Key) != null)
            {
                continue;
            }
            FriendInfo friend = null;
            if (entry.GetOrDefault("friend", false))
            {
                friend = new FriendInfo();
                friend.id = saved.Key;
                friend.name = entry.GetOrDefault("name", string.Empty);
            }
            HeroBehavior hero = Spawn(saved.Key, GetProtoHero(entry.GetOrDefault("proto", string.Empty)), friend, entry.GetOrDefault("invitation", 0L));
            hero.IsSpent = entry.GetOrDefault("spent", false);
        }
    }
}
