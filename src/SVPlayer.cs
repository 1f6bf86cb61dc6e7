// The local player: owns the named inventories (currency, items, flags...) and keeps them in the user blob.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SVPlayer : LTComm.UnitySingleton<SVPlayer>, IUserBlobCallbacks2
{
    private readonly Dictionary<string, SVInventory> _inventories = new Dictionary<string, SVInventory>();

    protected override void Awake()
    {
        if (!KeepOnlyOne())
        {
            return;
        }
        DontDestroyOnLoad(gameObject);
        SVGameManager.Instance.RegisterComponentForUserBlob(this);
    }

    public SVInventory GetInventory(string name)
    {
        SVInventory inventory;
        if (!_inventories.TryGetValue(name, out inventory))
        {
            inventory = new SVInventory(name);
            _inventories[name] = inventory;
        }
        return inventory;
    }

    public BlobSaveDictionary GetBlobDataToSave()
    {
        BlobSaveDictionary blob = new BlobSaveDictionary();
        foreach (KeyValuePair<string, SVInventory> inventory in _inventories)
        {
            blob.Add(inventory.Key, inventory.Value.ToBlob());
        }
        return blob;
    }

    public void RestoreFromBlobData(Dictionary<string, object> membersAndValues)
    {
        foreach (KeyValuePair<string, object> inventory in membersAndValues)
        {
            GetInventory(inventory.Key).FromBlob(inventory.Value as Dictionary<string, object>);
        }
        if (GetInventory(InventoryHelper.CurrencyInventoryName).GetCount("level") < 1)
        {
            GetInventory(InventoryHelper.CurrencyInventoryName).SetCount("level", 1, "start");
        }
    }
}
