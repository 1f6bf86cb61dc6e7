// What the game asks of an inventory item: locked by level, making time, where it is made, whether it can be made.
using System.Collections.Generic;

public static class InventoryExtensions
{
    public static bool locked(this ProtoInventoryItem item)
    {
        return item != null && item.levelUnlock > SVLevelManager.CurLevel;
    }

    public static float timeMinutes(this ProtoInventoryItem item)
    {
        return item == null ? 0f : item.creationTimeSeconds / 60f;
    }

    // The workshops (or sources) that make the item.
    public static List<string> locations(this ProtoInventoryItem item)
    {
        List<string> places = new List<string>();
        if (item == null)
        {
            return places;
        }
        foreach (string place in new string[] { item.craftingLocationOverride, item.source1, item.source2, item.source3 })
        {
            if (!string.IsNullOrEmpty(place) && !places.Contains(place))
            {
                places.Add(place);
            }
        }
        return places;
    }

    // True when one of the places that make it stands on the farm.
    public static bool CanCraft(this ProtoInventoryItem item)
    {
        List<string> places = item.locations();
        return places.Count > 0 && WorkshopCollect.GetInstanceByIdHashSet(new HashSet<string>(places)) != null;
    }

    public static bool HasExpansion(this ProtoInventoryItem item)
    {
        return item != null && (!string.IsNullOrEmpty(item.expansion1) || !string.IsNullOrEmpty(item.expansion2));
    }
}
