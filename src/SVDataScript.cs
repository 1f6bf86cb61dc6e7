using UnityEngine;

// Ties a world object to its game-data entry: ProtoInstanceName is the entry's id.
public class SVDataScript : MonoBehaviour
{
    public string ProtoInstanceName;

    public ProtoData Data
    {
        get { return SVProtoDatabase.GetDataByTypeAndId<ProtoData>(ProtoInstanceName); }
    }
}
