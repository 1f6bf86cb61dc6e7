// A reward shown over the world where it was earned: the item's icon and "+amount" rising and fading.
using UnityEngine;

public class FloatingReward : MonoBehaviour
{
    public string item;
    public int amount;

    // Only shows the reward; the caller grants it. Rewards with a higher offset stack above the first.
    public static FloatingReward CreateFloatingRewardByItem(Vector3 position, string item, int amount, float minLabelOffsetY = 0f, string tip = null)
    {
        string text = (string.IsNullOrEmpty(tip) ? string.Empty : tip + " ") + "+" + amount;
        UILabel label = SVFlyOffTextManager.Instance.SpawnText(text, position, 1.5f, Color.white, false);
        label.transform.position += new Vector3(0f, minLabelOffsetY * 0.1f, 0f);

        ProtoInventoryItem proto = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>(item);
        string icon = proto != null ? proto.icon : item;
        UISprite sprite = NGUITools.AddSprite(label.gameObject, SVUIManager.Instance.GetAtlasForSpriteName(icon), icon);
        sprite.transform.localPosition = new Vector3(-40f, 0f, 0f);

        FloatingReward reward = label.gameObject.AddComponent<FloatingReward>();
        reward.item = item;
        reward.amount = amount;
        return reward;
    }
}
