/// <summary>
/// Holds replacement values for one obstacle record. When Override is called, it copies all of them
/// onto the database record that has the same id, and nothing happens if no such record exists.
/// Fields are public so that the base class can fill them by name. Every listed field is
/// overwritten, even a string left empty.
/// </summary>
public class ProtoObstaclesOverride : ProtoOverride
{
    public string id = string.Empty;
    public bool allowKeyBuyout;
    public int costAmount;
    public string costType = string.Empty;
    public float removeDurationSeconds;
    public string lootTableId = string.Empty;
    public string prefab = string.Empty;

    public override void Override()
    {
        ProtoObstacles protoObstacles = SVProtoDatabase.GetDataByTypeAndId<ProtoObstacles>(id);
        if (protoObstacles != null)
        {
            protoObstacles.id = id;
            protoObstacles.allowKeyBuyout = allowKeyBuyout;
            protoObstacles.costAmount = costAmount;
            protoObstacles.costType = costType;
            protoObstacles.lootTableId = lootTableId;
            protoObstacles.prefab = prefab;
            protoObstacles.removeDurationSeconds = removeDurationSeconds;
        }
    }
}
