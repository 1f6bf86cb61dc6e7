// Orders item ids by how many levels ago they were unlocked: the newest unlocks first, then by id.
using System.Collections.Generic;

public class LevelSinceUnlockComparer : IComparer<string>
{
    public int Compare(string a, string b)
    {
        int levelA = UnlockLevel(a);
        int levelB = UnlockLevel(b);
        if (levelA != levelB)
        {
            return levelB.CompareTo(levelA);
        }
        return string.CompareOrdinal(a, b);
    }

    private static int UnlockLevel(string itemId)
    {
        ProtoInventoryItem item = ItemManager.Instance.GetItem(itemId);
        return item == null ? 0 : item.levelUnlock;
    }
}
