// An obstacle (debris) the player pays to remove: its cost is taken, its loot given, and it goes away.
using System.Collections.Generic;
using UnityEngine;

public class RemovableObstacle : MonoBehaviour
{
    public ProtoObstacles Proto
    {
        get
        {
            SVDataScript data = GetComponent<SVDataScript>();
            string id = data != null && !string.IsNullOrEmpty(data.ProtoInstanceName) ? data.ProtoInstanceName : gameObject.name;
            return SVProtoDatabase.GetDataByTypeAndId<ProtoObstacles>(CraftingManager.GetBaseId(id));
        }
    }

    // Pays the removal cost (buying it through with premium currency when allowed) and removes the obstacle.
    public bool CheckPayment()
    {
        ProtoObstacles proto = Proto;
        Dictionary<string, int> cost = new Dictionary<string, int>();
        if (proto != null && !string.IsNullOrEmpty(proto.costType) && proto.costAmount > 0)
        {
            cost[proto.costType] = proto.costAmount;
        }
        bool paid = proto != null && !proto.allowKeyBuyout
            ? InventoryHelper.Currency.DeductInventory(cost, "RemoveObstacle")
            : InventoryHelper.DeductRequirements(cost, InventoryHelper.Currency, "RemoveObstacle");
        if (!paid)
        {
            SVEngineNotifications.RaiseNeedMorePremiumCurrency("obstacle", gameObject.name, InventoryHelper.GetRemainingItemsCost(cost, InventoryHelper.Currency));
            return false;
        }
        if (proto != null && !string.IsNullOrEmpty(proto.lootTableId))
        {
            foreach (KeyValuePair<string, int> loot in LootTableManager.Instance.RollDoobers(proto.lootTableId, new string[0]))
            {
                InventoryHelper.Currency.Add(loot.Key, loot.Value, "RemoveObstacle");
            }
        }
        ObstacleStage.RaiseObstacleStageCompleteTap(null);
        SVGameManager.RequestSaveUserBlob();
        Destroy(gameObject);
        return true;
    }
}
