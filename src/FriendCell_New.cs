using UnityEngine;

// The seller's card on a trade stall: the seller's name and head.
public class FriendCell_New : MonoBehaviour
{
    public UILabel nameLabel;
    public UISprite headIcon;
    public UITexture headTexture;

    public void Setup(SellerOffers offers)
    {
        if (nameLabel != null)
        {
            nameLabel.text = offers.name;
        }
        FriendInfo info;
        if (headIcon != null && headTexture != null && Haoyou.friendInfoDic.TryGetValue(offers.id ?? string.Empty, out info))
        {
            IconManager.Instance.PopulateFriendHead(info, headIcon, headTexture, null, null);
        }
    }

    // Drags on the card scroll the list behind it.
    public void SetupForwardEvents(GameObject dragPanel)
    {
        UIForwardEvents forward = gameObject.GetComponent<UIForwardEvents>() ?? gameObject.AddComponent<UIForwardEvents>();
        forward.onDrag = true;
        forward.onPress = true;
        forward.target = dragPanel;
    }
}
