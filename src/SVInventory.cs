// One named inventory of the player (currency, items, flags...): counts by id, with change events.
using System;
using System.Collections.Generic;

public class SVInventory
{
    public string Name;

    private readonly Dictionary<string, int> _items = new Dictionary<string, int>();

    public SVInventory(string name)
    {
        Name = name;
    }

    public IEnumerable<KeyValuePair<string, int>> Items
    {
        get { return new Dictionary<string, int>(_items); }
    }

    public int GetCount(string itemId)
    {
        int count;
        return itemId != null && _items.TryGetValue(itemId, out count) ? count : 0;
    }

    // The most this inventory may hold of the item (its proto's maxInventoryCount; unlimited when unset).
    public int GetMaxValue(string itemId)
    {
        ProtoInventoryItem proto = ItemManager.Instance.GetItem(itemId);
        return proto != null && proto.maxInventoryCount > 0 ? proto.maxInventoryCount : int.MaxValue;
    }

    public bool IsAboveInventoryCap(string itemId)
    {
        return GetCount(itemId) > GetMaxValue(itemId);
    }

    public void Add(string itemId, long amount, string reason = "", bool addNewflag = false)
    {
        if (string.IsNullOrEmpty(itemId) || amount == 0)
        {
            return;
        }
        if (amount < 0)
        {
            Remove(itemId, -amount, reason);
            return;
        }
        long total = GetCount(itemId) + amount;
        ProtoInventoryItem proto = ItemManager.Instance.GetItem(itemId);
        if (proto != null && proto.maxInventoryCount > 0 && !proto.allowMaxOverflow)
        {
            total = Math.Min(total, Math.Max(proto.maxInventoryCount, GetCount(itemId)));
        }
        SetCount(itemId, (int)Math.Min(total, int.MaxValue), reason);
    }

    // Takes away what there is, never below zero; tells whether all of it was there.
    public bool Remove(string itemId, long amount, string reason = "")
    {
        if (string.IsNullOrEmpty(itemId) || amount <= 0)
        {
            return true;
        }
        int have = GetCount(itemId);
        SetCount(itemId, (int)Math.Max(0, have - amount), reason);
        return have >= amount;
    }

    // Removes every cost only when all of them are there.
    public bool DeductInventory(IEnumerable<KeyValuePair<string, int>> costs, string reason)
    {
        if (costs == null)
        {
            return true;
        }
        foreach (KeyValuePair<string, int> cost in costs)
        {
            if (GetCount(cost.Key) < cost.Value)
            {
                return false;
            }
        }
        foreach (KeyValuePair<string, int> cost in costs)
        {
            Remove(cost.Key, cost.Value, reason);
        }
        return true;
    }

    public void SetCount(string itemId, int count, string reason = "")
    {
        int old = GetCount(itemId);
        if (count <= 0)
        {
            _items.Remove(itemId);
            count = 0;
        }
        else
        {
            _items[itemId] = count;
        }
        if (old != count)
        {
            bool overflow = false;
            ProtoInventoryItem proto = ItemManager.Instance.GetItem(itemId);
            if (proto != null)
            {
                overflow = proto.allowMaxOverflow;
            }
            SVEngineNotifications.RaiseResourceChanged(Name, itemId, count, count - old, overflow);
            if (Name == InventoryHelper.CurrencyInventoryName)
            {
                SVEngineNotifications.RaiseInventoryCurrencyChanged(reason, itemId, count - old);
                if (itemId == "xp" && count > old)
                {
                    SVLevelManager.Instance.CheckLevelUp();
                }
            }
        }
    }

    public void Clear()
    {
        _items.Clear();
    }

    public BlobSaveDictionary ToBlob()
    {
        BlobSaveDictionary blob = new BlobSaveDictionary();
        foreach (KeyValuePair<string, int> item in _items)
        {
            blob.Add(item.Key, item.Value);
        }
        return blob;
    }

    // Replaces the contents without raising changes (used when a saved game is loaded).
    public void FromBlob(Dictionary<string, object> data)
    {
        _items.Clear();
        if (data == null)
        {
            return;
        }
        foreach (KeyValuePair<string, object> item in data)
        {
            int count = Convert.ToInt32(item.Value);
            if (count > 0)
            {
                _items[item.Key] = count;
            }
        }
    }
}
