// One experiment override of a game-data field: the entry, the field path ("110.24": class tag, field tag) and the value.
public class ExperimentOverrideData
{
    public ProtoData protoObj;
    public string FieldIndex;
    public object OverrideValue;

    public ExperimentOverrideData(ProtoData protoObj, string fieldIndex, object overrideValue)
    {
        this.protoObj = protoObj;
        FieldIndex = fieldIndex;
        OverrideValue = overrideValue;
    }
}
