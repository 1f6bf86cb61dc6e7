using System.Collections.Generic;
using UnityEngine;

// One handbook entry on the handbook page: the item's icon and name, a guide arrow, and "go" to where
// the item is made.
public class TuJianCard : MonoBehaviour
{
    private static readonly List<TuJianCard> cards = new List<TuJianCard>();
    private static bool arrowHidden;

    public UISprite icon;
    public UILabel nameLabel;
    public GameObject Arrow;
    public GameObject goButton;

    public TuJianItem Item;

    void OnEnable()
    {
        cards.Add(this);
    }

    void OnDisable()
    {
        cards.Remove(this);
    }

    public static void HideArrow(bool hide)
    {
        arrowHidden = hide;
        foreach (TuJianCard card in cards)
        {
            if (card.Arrow != null)
            {
                card.Arrow.SetActive(!hide);
            }
        }
    }

    public void Setup(TuJianItem item, bool showArrow)
    {
        Item = item;
        ProtoInventoryItem proto = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>(item.id);
        if (icon != null)
        {
            icon.spriteName = proto != null && !string.IsNullOrEmpty(proto.icon) ? proto.icon : item.id;
        }
        if (nameLabel != null)
        {
            nameLabel.text = proto != null ? proto.GetItemName() : item.id;
        }
        if (goButton != null)
        {
            goButton.SetActive(item.allowedToJump && !string.IsNullOrEmpty(item.jump));
        }
        if (Arrow != null)
        {
            Arrow.SetActive(showArrow && !arrowHidden);
        }
    }

    // "Go": to the farm object that makes the item, else the market card to buy it.
    void OnGoClick()
    {
        if (Item == null || !Item.allowedToJump || string.IsNullOrEmpty(Item.jump))
        {
            return;
        }
        SVUIManager.Instance.CloseAllDialogs(true);
        HashSet<GameObject> entities = SVEntitiesManager.GetWorldEntitiesByProtoId(Item.jump);
        foreach (GameObject entity in entities)
        {
            SVRtsCameraController.FocusCameraAt(entity.transform.position, 0, null);
            BouncyArrow.AttachArrow(entity);
            return;
        }
        Market.OpenDialog(Item.jump);
    }
}
