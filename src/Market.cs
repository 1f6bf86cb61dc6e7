using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// The farm market dialog: one page per market category, a card per item to buy (drag a card out to buy
// and place it), opened at the page of a given item.
public class Market : MonoBehaviour
{
    // A page of the market.
    public class Category
    {
        public MarketCategory category;
        public string categoryId;
    }

    // the item the player last dragged out to buy
    public static string selectItemName;

    public UIDraggablePanel draggablePanel;
    public UIDragPanelContents dragPanelContents;
    public UIGrid cardGrid;
    public GameObject cardPrefab;
    public GameObject heroCardPrefab;

    private GameObject hintTarget;

    // Opens the market at the page of this item (a guided purchase points at the item's card).
    public static void OpenDialog(string itemId)
    {
        GameObject go = SVUIManager.Instance.OpenDialogByName("Market");
        if (go == null)
        {
            return;
        }
        Market market = go.GetComponent<Market>();
        if (market == null)
        {
            market = go.AddComponent<Market>();
        }
        IProtoMarketItem item = SVProtoDatabase.GetDataByTypeAndId<ProtoData>(itemId) as IProtoMarketItem;
        MarketCategory category = item != null ? market.GetMarketCategoryForItem(item).category : MarketCategory.Crop;
        market.ShowCategory(category, MarketBuy.shouldBeActive ? MarketBuy.itemName : itemId);
        MarketBuy.shouldBeActive = false;
    }

    public Category GetMarketCategoryForItem(IProtoMarketItem item)
    {
        MarketCategory category = MarketCategory.None;
        PropertyInfo property = item != null ? item.GetType().GetProperty("marketCategory") : null;
        if (property != null && property.PropertyType == typeof(int))
        {
            category = (MarketCategory)(int)property.GetValue(item, null);
        }
        Category result = new Category();
        result.category = category;
        result.categoryId = category.ToString();
        return result;
    }

    // Lays out the cards of a category; the card of markedItemId gets the buy hint.
    public void ShowCategory(MarketCategory category, string markedItemId)
    {
        GameObject grid = cardGrid != null ? cardGrid.gameObject : (dragPanelContents != null ? dragPanelContents.gameObject : gameObject);
        grid.RemoveAllChildren();
        int count = 0;
        foreach (ProtoData proto in SVProtoDatabase.GetDataByType<ProtoData>().Values)
        {
            IProtoMarketItem item = proto as IProtoMarketItem;
            if (item == null || !item.showInMarket || GetMarketCategoryForItem(item).category != category)
            {
                continue;
            }
            GameObject prefab = proto is ProtoHero && heroCardPrefab != null ? heroCardPrefab : cardPrefab;
            if (prefab == null)
            {
                continue;
            }
            GameObject go = NGUITools.AddChild(grid, prefab);
            MarketCard card = go.GetComponent<MarketCard>();
            if (card == null)
            {
                continue;
            }
            card.Setup(this, proto.id);
            card.SetMarketItem(item);
            count++;
            if (proto.id == markedItemId)
            {
                card.HintCard();
            }
        }
        if (cardGrid != null)
        {
            cardGrid.Reposition();
        }
        SVGameNotifications.RaiseMarketOpen(category.ToString(), count);
    }

    // Points at the card to drag out.
    public void EngageDragToBuyHint(GameObject target)
    {
        DisengageDragToBuyHint();
        if (target != null)
        {
            hintTarget = target;
            BouncyArrow.AttachArrowToWorld(target, target.transform.position, BouncyArrow.ArrowDirection.Right);
        }
    }

    public void DisengageDragToBuyHint()
    {
        if (hintTarget != null)
        {
            BouncyArrow.DetachArrow(hintTarget);
            hintTarget = null;
        }
    }

    public void CloseByGesture()
    {
        DisengageDragToBuyHint();
        SVUIManager.Instance.CloseDialog(gameObject);
    }
}
