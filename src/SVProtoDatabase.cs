using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The game-data database: loads the shipped data file and finds entries by type and id.
public abstract class SVProtoDatabase : MonoBehaviour
{
    public static SVProtoDatabase instance;

    protected ProtoDatabase _protoDB;
    protected Dictionary<string, ProtoData> _datas;
    protected Dictionary<Type, IDictionary> _cachedSearches;
    protected Dictionary<Type, IDictionary> _cachedSOSearches;
    private int _cachedCount = -1;

    public Dictionary<string, ProtoData> datas
    {
        get { return _datas; }
    }

    protected void Awake()
    {
        instance = this;
        Load();
        Debug.Log(GetType().Name + ": " + _datas.Count + " game data entries loaded");
        ExperimentManager.OnDatabaseLoaded();
    }

    protected abstract void Load();

    public static T GetDataByTypeAndId<T>(string id, bool exactType = false) where T : class
    {
        if (instance == null || instance._datas == null || id == null)
        {
            return null;
        }
        ProtoData data;
        instance._datas.TryGetValue(id, out data);
        return exactType && data != null && data.GetType() != typeof(T) ? null : data as T;
    }

    // All entries of class T (exactType) or of T and its subclasses / implementers, by id.
    public static Dictionary<string, T> GetDataByType<T>(bool exactType = false) where T : class
    {
        var result = new Dictionary<string, T>();
        if (instance == null || instance._datas == null)
        {
            return result;
        }
        if (instance._cachedCount != instance._datas.Count)
        {
            // entries were added (overrides): earlier searches are stale
            instance._cachedSearches.Clear();
            instance._cachedSOSearches.Clear();
            instance._cachedCount = instance._datas.Count;
        }
        Dictionary<Type, IDictionary> cache = exactType ? instance._cachedSOSearches : instance._cachedSearches;
        IDictionary cached;
        if (cache.TryGetValue(typeof(T), out cached))
        {
            return (Dictionary<string, T>)cached;
        }
        foreach (KeyValuePair<string, ProtoData> pair in instance._datas)
        {
            T data = pair.Value as T;
            if (data != null && (!exactType || pair.Value.GetType() == typeof(T)))
            {
                result[pair.Key] = data;
            }
        }
        cache[typeof(T)] = result;
        return result;
    }

    // Entries of type T named id, or scoped copies of it ("id_Event001", ...).
    public static List<T> GetTopLevelMultiscopeEntries<T>(string id) where T : ProtoData
    {
        var result = new List<T>();
        foreach (T data in GetDataByType<T>().Values)
        {
            if (data.id == id || (data.id != null && data.id.StartsWith(id + "_", StringComparison.Ordinal)))
            {
                result.Add(data);
            }
        }
        return result;
    }

    public static ProtoSetting GetSetting(string name)
    {
        ProtoSetting setting = GetDataByTypeAndId<ProtoSetting>(name);
        if (setting == null)
        {
            Debug.LogWarning("SVProtoDatabase: no setting " + name);
        }
        return setting;
    }

    public static ProtoLevel GetProtoLevelForLevel(int level)
    {
        foreach (ProtoLevel data in GetDataByType<ProtoLevel>().Values)
        {
            if (data.level == level)
            {
                return data;
            }
        }
        return null;
    }

    public static ProtoLevel GetMaxLevel()
    {
        ProtoLevel max = null;
        foreach (ProtoLevel data in GetDataByType<ProtoLevel>().Values)
        {
            if (max == null || data.level > max.level)
            {
                max = data;
            }
        }
        return max;
    }
}
