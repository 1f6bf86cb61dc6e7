using System;
using System.Collections.Generic;

// A/B experiments: the variant of an experiment is the one assigned to the player, else its default in the game data.
public static class ExperimentManager
{
    private static readonly Dictionary<string, int> _assigned = new Dictionary<string, int>();
    private static Action _initialized;
    private static bool _isInitialized;

    // Raised once the variants are known; a handler added later runs at once.
    public static event Action ExperimentsInitialized
    {
        add
        {
            _initialized += value;
            if (_isInitialized && value != null)
            {
                value();
            }
        }
        remove { _initialized -= value; }
    }

    public static bool IsInitialized
    {
        get { return _isInitialized; }
    }

    public static int GetExperimentVariant(string name)
    {
        int variant;
        if (name != null && _assigned.TryGetValue(name, out variant))
        {
            return variant;
        }
        ProtoExperiment data = SVProtoDatabase.GetDataByTypeAndId<ProtoExperiment>(name);
        return data == null ? 0 : data.defaultValue;
    }

    // Variants assigned to this player (by a server, a test or a debug menu).
    public static void SetVariants(Dictionary<string, int> variants)
    {
        foreach (KeyValuePair<string, int> pair in variants)
        {
            _assigned[pair.Key] = pair.Value;
        }
        Initialize();
    }

    // The database has loaded: the default variants are known.
    public static void OnDatabaseLoaded()
    {
        Initialize();
    }

    private static void Initialize()
    {
        _isInitialized = true;
        if (_initialized != null)
        {
            _initialized();
        }
    }
}
