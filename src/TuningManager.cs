using UnityEngine;

// Game tuning: ProtoTuning entries evaluated on demand, and the dynamic tuning values (E3D, win/loss streaks)
// that the merchants keep; those are stored in PlayerPrefs and readable in expressions as getTuningValue('name').
public class TuningManager
{
    private const string kPrefix = "Tuning_";

    public static TuningManager Instance = new TuningManager();

    public ProtoTuning GetProtoTuning(string id)
    {
        ProtoTuning tuning = SVProtoDatabase.GetDataByTypeAndId<ProtoTuning>(id);
        if (tuning == null)
        {
            Debug.LogWarning("TuningManager: no tuning " + id);
        }
        return tuning;
    }

    public int EvaluateTuningValue(ProtoTuning tuning)
    {
        return tuning == null ? 0 : (int)tuning;
    }

    public static int GetDynamicTuningValue(string id)
    {
        return Instance.EvaluateTuningValue(Instance.GetProtoTuning(id));
    }

    public int GetTuningValue(string name)
    {
        return PlayerPrefs.GetInt(kPrefix + name, 0);
    }

    public void SetTuningValue(string name, int value)
    {
        PlayerPrefs.SetInt(kPrefix + name, value);
    }

    [ProtoExpressionMethodTableSetup]
    private static void ProtoExpressionInit()
    {
        ProtoExpression.RegisterFunction("getTuningValue", "'name'", args => Instance.GetTuningValue((string)args[0]));
    }
}
