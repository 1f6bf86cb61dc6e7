using System;
using UnityEngine;

// Asks the player to confirm buying a market item with its price; answers true or false.
public class PremiumPurchaseConfirm : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel costLabel;

    private Action<bool> answer;

    public void Setup(string itemId, Action<bool> callback)
    {
        answer = callback;
        ProtoData proto = SVProtoDatabase.GetDataByTypeAndId<ProtoData>(itemId);
        if (nameLabel != null)
        {
            nameLabel.text = proto != null ? proto.GetItemName() : itemId;
        }
        IProtoMarketItem item = proto as IProtoMarketItem;
        if (costLabel != null && item != null && item.purchaseCosts != null && item.purchaseCosts.Length > 0)
        {
            costLabel.text = item.purchaseCosts[0].Value.ToString();
        }
    }

    void OnConfirm()
    {
        Answer(true);
    }

    void OnCancel()
    {
        Answer(false);
    }

    void Answer(bool confirmed)
    {
        SVUIManager.Instance.CloseDialog(gameObject);
        Action<bool> done = answer;
        answer = null;
        if (done != null)
        {
            done(confirmed);
        }
    }
}
