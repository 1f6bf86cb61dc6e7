/*
 * Holds one player entry for the friend lists, built from a sync packet or from a name and a
 * level. NPC entries get fixed local details. Sorting puts NPCs and higher market levels first.
 */
using UnityEngine;

public enum MarketFriendRelation
{
    Screen1 = 1,
    Screen2,
    Packed_inb4_GreenOnions,
    broken_down,
    Friend,
}


public class MarketFriend : System.IComparable<MarketFriend>
{
    public bool isNpc = false;

    public ulong uid = 0;
    public int gender = 0;
    public string name = string.Empty;
    public string questMsg = string.Empty;
    public string birthday = string.Empty;
    public int headIcon = 0;
    public int marketLevel = 0;
    public byte parkState;
    
    
    public MarketFriendRelation relation;
    /// <summary>
    /// Only this constructor sets relation. The stream constructor leaves it at 0, which is not a
    /// named member.
    /// </summary>
    public MarketFriend(string na, int lv) 
    {
        name = na;
        marketLevel = lv;
        relation = MarketFriendRelation.Friend;
    }

    /// <summary>
    /// The field order must match the packet: uid, gender, name, head icon, market level, NPC flag.
    /// Callers then read any extra fields.
    /// </summary>
    public MarketFriend(LTNet.DataStream reader)
    {
        uid = (ulong)reader.ReadInt64();
        gender = reader.ReadByte();

        name = reader.ReadString16();
        
        headIcon = reader.ReadInt32();
        marketLevel = reader.ReadInt32();
        
        isNpc = reader.ReadByte() == 1;

        if (isNpc)
        {
            // NPCs replace the name, level, icon and birthday read from the stream with fixed
            // local values.
            initNpcInfo();
        }
    }

    void initNpcInfo()
    {
        name = LanguageConfManager.Instance.GetLanguageStrByKey("NpcName");
        marketLevel = 25;
        headIcon = 0;
        birthday = "1992-10-10";
    }

    /// <summary>
    /// A negative result sorts this entry first. An NPC gains 10, and each market level gains 1.
    /// For example, an NPC (level 25) against a player at level 30 gives 0 - 10 + 30 - 25 = -5, so
    /// the NPC comes first. Against a player at level 40 the result is 5, so that player comes
    /// first.
    /// </summary>
    int System.IComparable<MarketFriend>.CompareTo(MarketFriend other)    //排序方法
    {
        return  (other.isNpc ? 10:0) - (isNpc ? 10:0) +  other.marketLevel-marketLevel;
    }
}
