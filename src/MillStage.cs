// A growing field or mill on the farm: it grows for its wait time, then a tool tap harvests its loot and it grows again.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MillStage : MonoBehaviour, IUserBlobCallbacks2
{
    // What the tool in hand does to a mill.
    public enum Opertion_Type
    {
        DEFAULT,
        SICKLE,
        SOW,
        STEAL,
    }

    public static event Action<IProtoToolInteractStage> ObjectToolCompleteTap;

    private long _startTime;

    private void Awake()
    {
        SVGameManager.Instance.RegisterComponentForUserBlob(this);
        if (_startTime == 0)
        {
            _startTime = SVTime.CurrentUnix();
        }
    }

    public ProtoMill Proto
    {
        get
        {
            SVDataScript data = GetComponent<SVDataScript>();
            string id = data != null && !string.IsNullOrEmpty(data.ProtoInstanceName) ? data.ProtoInstanceName : gameObject.name;
            return SVProtoDatabase.GetDataByTypeAndId<ProtoMill>(CraftingManager.GetBaseId(id));
        }
    }

    // Total count of the items still missing from the ingredients.
    public static int GetRemainingItems(IEnumerable<KeyValuePair<string, int>> ingredients, SVInventory inventory)
    {
        int missing = 0;
        foreach (KeyValuePair<string, int> item in InventoryHelper.GetRemainingItems(ingredients, inventory))
        {
            missing += item.Value;
        }
        return missing;
    }

    private int GrowSeconds
    {
        get
        {
            ProtoMill proto = Proto;
            return proto == null ? 0 : Mathf.Max(proto.waitTime, proto.growthTimeSeconds);
        }
    }

    public long getStartTime()
    {
        return _startTime;
    }

    public long remainTime()
    {
        return Math.Max(0L, _startTime + GrowSeconds - SVTime.CurrentUnix());
    }

    public bool canCollect()
    {
        return remainTime() <= 0;
    }

    // Ripe and ready for the sickle.
    public bool Tap
    {
        get { return canCollect(); }
    }

    public int UnlockLevel()
    {
        ProtoMill proto = Proto;
        return proto == null ? 0 : proto.levelUnlock;
    }

    public bool IsLevelUnlock()
    {
        return SVLevelManager.CurLevel >= UnlockLevel();
    }

    // Harvests: the loot goes to the inventory and the mill starts growing again.
    public void Complete()
    {
        if (!canCollect())
        {
            return;
        }
        ProtoMill proto = Proto;
        if (proto != null)
        {
            if (!string.IsNullOrEmpty(proto.lootTableId))
            {
                foreach (KeyValuePair<string, int> loot in LootTableManager.Instance.RollDoobers(proto.lootTableId, new string[0]))
                {
                    InventoryHelper.Currency.Add(loot.Key, loot.Value, "MillHarvest");
                }
            }
            else if (!string.IsNullOrEmpty(proto.lootItem))
            {
                InventoryHelper.Currency.Add(proto.lootItem, Mathf.Max(1, proto.harvestGrowthRate), "MillHarvest");
            }
        }
        _startTime = SVTime.CurrentUnix();
        SVGameManager.RequestSaveUserBlob();
        if (ObjectToolCompleteTap != null)
        {
            ObjectToolCompleteTap(proto);
        }
    }

    public BlobSaveDictionary GetBlobDataToSave()
    {
        BlobSaveDictionary blob = new BlobSaveDictionary();
        blob.Add("start", _startTime);
        return blob;
    }

    public void RestoreFromBlobData(Dictionary<string, object> membersAndValues)
    {
        _startTime = membersAndValues.GetOrDefault("start", _startTime);
    }
}
