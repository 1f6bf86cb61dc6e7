// The land plots that can be bought: which are bought, which may be bought next (next to a bought one), at what price.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LandExpansionManager : MonoBehaviour, IUserBlobCallbacks2
{
    public const int WORLD_MIN_EDGE_X = SVObstructionManager.WORLD_MIN_EDGE_X;
    public const int WORLD_MIN_EDGE_Y = SVObstructionManager.WORLD_MIN_EDGE_Y;
    public const int WORLD_MAX_EDGE_X = SVObstructionManager.WORLD_MAX_EDGE_X;
    public const int WORLD_MAX_EDGE_Y = SVObstructionManager.WORLD_MAX_EDGE_Y;

    public static LandExpansionManager Instance;

    // The toaster shown when an unbought plot is tapped.
    public SVToaster ToasterPrefab;

    public bool Enabled = true;

    public HashSet<string> LevelUnlocked = new HashSet<string>();

    public string HighlightedExpansion;

    private readonly HashSet<string> _purchased = new HashSet<string>();

    private void Awake()
    {
        Instance = this;
        SVGameManager.Instance.RegisterComponentForUserBlob(this);
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private static int TilesPerExpansion
    {
        get
        {
            ProtoSetting setting = SVProtoDatabase.GetDataByTypeAndId<ProtoSetting>("tilesPerExpansion");
            return setting == null ? 8 : Math.Max(1, (int)setting);
        }
    }

    // A plot named by its "x_y" (or "x,y") grid place gives that plot's id; any other name is already an id.
    public static string getProtoLandId(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return name;
        }
        string[] parts = name.Split('_', ',');
        int x, y;
        if (parts.Length >= 2 && int.TryParse(parts[parts.Length - 2], out x) && int.TryParse(parts[parts.Length - 1], out y))
        {
            foreach (ProtoLandExpansion expansion in SVProtoDatabase.GetDataByType<ProtoLandExpansion>().Values)
            {
                if (expansion.x == x && expansion.y == y)
                {
                    return expansion.id;
                }
            }
        }
        return name;
    }

    public ProtoLandExpansion GetLandExpansion(string id)
    {
        return SVProtoDatabase.GetDataByTypeAndId<ProtoLandExpansion>(id);
    }

    public bool IsPurchased(string id)
    {
        return _purchased.Contains(id);
    }

    // Plots whose area holds any of the footprint's cells (footprint at position, sizeX by sizeZ cells).
    public IEnumerable<string> CoveredLandExpansions(Vector3 position, int sizeX, int sizeZ)
    {
        int cellX, cellY;
        SVObstructionManager.Instance.WorldToCell(position, out cellX, out cellY);
        int tiles = TilesPerExpansion;
        List<string> ids = new List<string>();
        foreach (ProtoLandExpansion expansion in SVProtoDatabase.GetDataByType<ProtoLandExpansion>().Values)
        {
            int minX = expansion.x * tiles, minY = expansion.y * tiles;
            if (cellX < minX + tiles && cellX + sizeX > minX && cellY < minY + tiles && cellY + sizeZ > minY)
            {
                ids.Add(expansion.id);
            }
        }
        return ids;
    }

    // A plot can be bought when not yet bought and next to owned land: a bought plot or the starting land at 0,0.
    public bool IsExpansionPossible(ProtoLandExpansion expansion)
    {
        if (expansion == null || IsPurchased(expansion.id))
        {
            return false;
        }
        if (Math.Abs(expansion.x) + Math.Abs(expansion.y) == 1)
        {
            return true;
        }
        foreach (string id in _purchased)
        {
            ProtoLandExpansion bought = GetLandExpansion(id);
            if (bought != null && Math.Abs(bought.x - expansion.x) + Math.Abs(bought.y - expansion.y) == 1)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsLevelUnlocked(ProtoLandExpansion expansion)
    {
        return expansion != null && (SVLevelManager.CurLevel >= expansion.unlockLevel || LevelUnlocked.Contains(expansion.id));
    }

    public bool IsCoinUnlocked(ProtoLandExpansion expansion)
    {
        return expansion != null && InventoryHelper.Currency.GetCount(InventoryHelper.SoftCurrency) >= expansion.unlockCoins;
    }

    public bool CanExpand(ProtoLandExpansion expansion)
    {
        return IsExpansionPossible(expansion) && IsLevelUnlocked(expansion) && IsCoinUnlocked(expansion);
    }

    // Buys the plot for its coins when every condition holds.
    public bool CompleteExpansion(string id)
    {
        ProtoLandExpansion expansion = GetLandExpansion(id);
        if (!CanExpand(expansion))
        {
            return false;
        }
        InventoryHelper.Currency.Remove(InventoryHelper.SoftCurrency, expansion.unlockCoins, "LandExpansion");
        Purchase(expansion);
        return true;
    }

    // Gives the plot whatever its conditions (they were bought through already).
    public void CompleteExpansionwithoutcheckCanExpand(string id)
    {
        ProtoLandExpansion expansion = GetLandExpansion(id);
        if (expansion != null && !IsPurchased(id))
        {
            Purchase(expansion);
        }
    }

    private void Purchase(ProtoLandExpansion expansion)
    {
        _purchased.Add(expansion.id);
        if (!string.IsNullOrEmpty(expansion.buildItem) && expansion.buildAmount > 0)
        {
            InventoryHelper.Currency.Add(expansion.buildItem, expansion.buildAmount, "LandExpansion");
        }
        SVGameNotifications.RaiseLandExpansion(expansion.id, "completed");
        SVGameManager.RequestSaveUserBlob();
    }

    public void HighlightPollution(string id)
    {
        HighlightedExpansion = id;
    }

    // Shows the purchase toaster of the tapped plot.
    public void OnTapWorld(ProtoLandExpansion expansion)
    {
        if (!Enabled || expansion == null || IsPurchased(expansion.id))
        {
            return;
        }
        LandExpansionToaster.RaiseView(expansion);
        if (ToasterPrefab == null)
        {
            return;
        }
        SVToaster toaster = SVToaster.SpawnToaster(ToasterPrefab);
        LandExpansionToasterHelper helper = toaster == null ? null : toaster.GetComponent<LandExpansionToasterHelper>();
        if (helper != null)
        {
            helper.Setup(expansion, delegate(ProtoLandExpansion e, string type)
            {
                if (type == "level")
                {
                    LevelUnlocked.Add(e.id);
                    CompleteExpansionwithoutcheckCanExpand(e.id);
                }
                else
                {
                    CompleteExpansion(e.id);
                }
            });
        }
    }

    public BlobSaveDictionary GetBlobDataToSave()
    {
        BlobSaveDictionary blob = new BlobSaveDictionary();
        blob.Add("purchased", new BlobSaveList(_purchased.GetEnumerator()));
        blob.Add("levelUnlocked", new BlobSaveList(LevelUnlocked.GetEnumerator()));
        return blob;
    }

    public void RestoreFromBlobData(Dictionary<string, object> membersAndValues)
    {
        _purchased.Clear();
        LevelUnlocked.Clear();
        object list;
        if (membersAndValues.TryGetValue("purchased", out list) && list is System.Collections.IEnumerable)
        {
            foreach (object id in (System.Collections.IEnumerable)list)
            {
                _purchased.Add(Convert.ToString(id));
            }
        }
        if (membersAndValues.TryGetValue("levelUnlocked", out list) && list is System.Collections.IEnumerable)
        {
            foreach (object id in (System.Collections.IEnumerable)list)
            {
                LevelUnlocked.Add(Convert.ToString(id));
            }
        }
    }
}
