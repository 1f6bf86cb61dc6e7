// Finds inventory items of the game data by id and by where they are made.
using System.Collections.Generic;

public class ItemManager
{
    private static ItemManager _instance;

    public static ItemManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ItemManager();
            }
            return _instance;
        }
    }

    public ProtoInventoryItem GetItem(string itemId)
    {
        return string.IsNullOrEmpty(itemId) ? null : SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>(itemId);
    }

    // Ids of the items made at the location (a workshop id or a group of them): by crafting location or source.
    public List<string> GetItemsByLocationOrLocationGroup(string locationId)
    {
        List<string> ids = new List<string>();
        if (string.IsNullOrEmpty(locationId))
        {
            return ids;
        }
        foreach (KeyValuePair<string, ProtoInventoryItem> item in SVProtoDatabase.GetDataByType<ProtoInventoryItem>())
        {
            ProtoInventoryItem proto = item.Value;
            string location = string.IsNullOrEmpty(proto.craftingLocationOverride) ? proto.source1 : proto.craftingLocationOverride;
            if (location == locationId || proto.source2 == locationId || proto.source3 == locationId
                || (!string.IsNullOrEmpty(location) && location.StartsWith(locationId + "_")))
            {
                ids.Add(item.Key);
            }
        }
        return ids;
    }
}
