// One card of a magic card (flip-the-card) round: its place (1..9) and the reward behind it.
public class MagicCardItem
{
    public int id;
    public string key;
    public int num;

    // The sprite of the reward: the item's game-data icon, else the item id.
    public string MagicCardItemIconName()
    {
        ProtoInventoryItem proto = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>(key);
        return proto != null && !string.IsNullOrEmpty(proto.icon) ? proto.icon : key;
    }
}
