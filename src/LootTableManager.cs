using System;
using System.Collections.Generic;
using UnityEngine;

// Rolls the loot tables of the game data: fixed drops always, random drops by chance (one per xorGroup),
// hero drops when their hero is present. A peeked roll is the one that the next roll of the same table gives.
public class LootTableManager
{
    public static readonly LootTableManager Instance = new LootTableManager();

    private readonly System.Random _random = new System.Random();
    private readonly Dictionary<string, Dictionary<string, int>> _peeked = new Dictionary<string, Dictionary<string, int>>();

    public Dictionary<string, int> PeekDoobers(string tableId, IEnumerable<string> heroes)
    {
        string key = Key(tableId, heroes);
        Dictionary<string, int> drops;
        if (!_peeked.TryGetValue(key, out drops))
        {
            drops = Roll(tableId, heroes);
            _peeked[key] = drops;
        }
        return new Dictionary<string, int>(drops);
    }

    public Dictionary<string, int> RollDoobers(string tableId, IEnumerable<string> heroes)
    {
        string key = Key(tableId, heroes);
        Dictionary<string, int> drops;
        if (_peeked.TryGetValue(key, out drops))
        {
            _peeked.Remove(key);
            return drops;
        }
        return Roll(tableId, heroes);
    }

    public int GetAmount(string tableId, string itemId, IEnumerable<string> heroes)
    {
        ProtoLootTable table = GetTable(tableId);
        int amount = 0;
        if (table == null)
        {
            return amount;
        }
        foreach (ProtoFixedLootInfo drop in table.fixedDrops)
        {
            amount += drop.item == itemId ? ProtoLootInfoExtensions.GetAmount(drop) : 0;
        }
        foreach (ProtoRandomLootInfo drop in table.randomDrops)
        {
            amount += drop.item == itemId ? ProtoLootInfoExtensions.GetAmount(drop) : 0;
        }
        foreach (ProtoHeroLootInfo drop in HeroDrops(table, heroes))
        {
            amount += drop.item == itemId ? ProtoLootInfoExtensions.GetAmount(drop) : 0;
        }
        return amount;
    }

    // The chance (0..1) that a roll gives the item.
    public float GetDropRateRequired(string tableId, string itemId, IEnumerable<string> heroes)
    {
        ProtoLootTable table = GetTable(tableId);
        if (table == null)
        {
            return 0f;
        }
        foreach (ProtoFixedLootInfo drop in table.fixedDrops)
        {
            if (drop.item == itemId)
            {
                return 1f;
            }
        }
        float miss = 1f;
        foreach (ProtoRandomLootInfo drop in table.randomDrops)
        {
            miss *= drop.item == itemId ? 1f - Mathf.Clamp01(ProtoLootInfoExtensions.GetDropRate(drop)) : 1f;
        }
        foreach (ProtoHeroLootInfo drop in HeroDrops(table, heroes))
        {
            miss *= drop.item == itemId ? 1f - Mathf.Clamp01(ProtoLootInfoExtensions.GetDropRate(drop)) : 1f;
        }
        return 1f - miss;
    }

    // An item that only a hero brings out of the table.
    public bool IsEasterEgg(string tableId, string itemId)
    {
        ProtoLootTable table = GetTable(tableId);
        if (table == null)
        {
            return false;
        }
        foreach (ProtoFixedLootInfo drop in table.fixedDrops)
        {
            if (drop.item == itemId)
            {
                return false;
            }
        }
        foreach (ProtoRandomLootInfo drop in table.randomDrops)
        {
            if (drop.item == itemId)
            {
                return false;
            }
        }
        foreach (ProtoHeroLootInfo drop in table.heroDrops)
        {
            if (drop.item == itemId)
            {
                return true;
            }
        }
        return false;
    }

    public string GetRarity(string itemId, float dropRate, out Color color)
    {
        if (dropRate >= 0.75f)
        {
            color = Color.green;
            return "Common";
        }
        if (dropRate >= 0.4f)
        {
            color = Color.yellow;
            return "Uncommon";
        }
        if (dropRate >= 0.1f)
        {
            color = new Color(1f, 0.5f, 0f);
            return "Rare";
        }
        color = Color.red;
        return "VeryRare";
    }

    // A chest at position, popped out from `from`, holding a roll of the table; the id is a ProtoTreasureChest or a loot table.
    public TreasureChestController SpawnTreasureChestAt(string id, Vector3 position, Vector3 from, int source)
    {
        ProtoTreasureChest chest = SVProtoDatabase.GetDataByTypeAndId<ProtoTreasureChest>(id);
        string prefab = chest != null && !string.IsNullOrEmpty(chest.prefab) ? chest.prefab : "Prefabs/TreasureChest";
        string tableId = chest != null && !string.IsNullOrEmpty(chest.lootTableId) ? chest.lootTableId : id;
        GameObject asset = SVAssetManager.Load<GameObject>(prefab);
        if (asset == null)
        {
            Debug.LogWarning("LootTableManager: no chest prefab " + prefab);
            return null;
        }
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(asset, position, Quaternion.identity);
        TreasureChestController controller = go.GetComponent<TreasureChestController>();
        if (controller == null)
        {
            controller = go.AddComponent<TreasureChestController>();
        }
        controller.currencyIds = new List<string>();
        controller.currencyAmounts = new List<int>();
        foreach (KeyValuePair<string, int> drop in RollDoobers(tableId, null))
        {
            controller.currencyIds.Add(drop.Key);
            controller.currencyAmounts.Add(drop.Value);
        }
        controller.PopFromLocation(from);
        return controller;
    }

    private Dictionary<string, int> Roll(string tableId, IEnumerable<string> heroes)
    {
        var drops = new Dictionary<string, int>();
        ProtoLootTable table = GetTable(tableId);
        if (table == null)
        {
            Debug.LogWarning("LootTableManager: no loot table " + tableId);
            return drops;
        }
        foreach (ProtoFixedLootInfo drop in table.fixedDrops)
        {
            if (drop.filterExpression.IsNullOrEmpty() || drop.filterExpression.EvaluateOrDefault(true))
            {
                drops.AddWith(drop.item, ProtoLootInfoExtensions.GetAmount(drop));
            }
        }
        var groupRolls = new Dictionary<string, float>();
        foreach (ProtoRandomLootInfo drop in table.randomDrops)
        {
            float rate = ProtoLootInfoExtensions.GetDropRate(drop);
            if (string.IsNullOrEmpty(drop.xorGroup))
            {
                if (_random.NextDouble() < rate)
                {
                    drops.AddWith(drop.item, ProtoLootInfoExtensions.GetAmount(drop));
                }
                continue;
            }
            // one roll per group; the drops of the group share it in turn
            float roll;
            if (!groupRolls.TryGetValue(drop.xorGroup, out roll))
            {
                roll = (float)_random.NextDouble();
            }
            if (roll >= 0f && roll < rate)
            {
                drops.AddWith(drop.item, ProtoLootInfoExtensions.GetAmount(drop));
                roll = -1f;
            }
            else if (roll >= 0f)
            {
                roll -= rate;
            }
            groupRolls[drop.xorGroup] = roll;
        }
        foreach (ProtoHeroLootInfo drop in HeroDrops(table, heroes))
        {
            if (_random.NextDouble() < ProtoLootInfoExtensions.GetDropRate(drop))
            {
                int amount = ProtoLootInfoExtensions.GetAmount(drop);
                if (drop.addAmount)
                {
                    drops.AddWith(drop.item, amount);
                }
                else
                {
                    int current;
                    drops.TryGetValue(drop.item, out current);
                    drops[drop.item] = Math.Max(current, amount);
                }
            }
        }
        return drops;
    }

    private static IEnumerable<ProtoHeroLootInfo> HeroDrops(ProtoLootTable table, IEnumerable<string> heroes)
    {
        var present = heroes == null ? new HashSet<string>() : new HashSet<string>(heroes);
        foreach (ProtoHeroLootInfo drop in table.heroDrops)
        {
            if (present.Contains(drop.hero))
            {
                yield return drop;
            }
        }
    }

    private static ProtoLootTable GetTable(string tableId)
    {
        return SVProtoDatabase.GetDataByTypeAndId<ProtoLootTable>(tableId);
    }

    private static string Key(string tableId, IEnumerable<string> heroes)
    {
        return heroes == null ? tableId : tableId + "|" + string.Join(",", heroes);
    }
}
