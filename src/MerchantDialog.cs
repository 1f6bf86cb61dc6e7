// Base of the merchant dialogs: one offer cell per offer of the merchant; dismissed or sold offers are replaced by new ones.
using System.Collections.Generic;
using UnityEngine;

public class MerchantDialog : MonoBehaviour
{
    public GameObject ItemGrid;
    public GameObject MerchantOfferCellPrefab;
    public Animation CharacterAnimation;
    public Animation AnimalAnimation;
    public bool DismissUnlocked = true;

    protected MerchantMangerComponent _merchant;
    protected string _merchantId;
    protected readonly List<MerchantOfferCell> _cells = new List<MerchantOfferCell>();

    public virtual void Setup(MerchantMangerComponent merchant)
    {
        _merchant = merchant;
        _merchantId = merchant == null ? null : merchant.merchantId;
        foreach (MerchantOfferCell cell in _cells)
        {
            if (cell != null)
            {
                Destroy(cell.gameObject);
            }
        }
        _cells.Clear();
        if (merchant == null)
        {
            return;
        }
        foreach (ProtoMerchantOffer offer in merchant.GetRefreshedOffers())
        {
            MerchantOfferCell cell = NewOfferCell(offer);
            if (cell != null)
            {
                _cells.Add(cell);
            }
        }
        UIGrid grid = ItemGrid == null ? null : ItemGrid.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    protected virtual MerchantOfferCell NewOfferCell(ProtoMerchantOffer data = null)
    {
        if (ItemGrid == null || MerchantOfferCellPrefab == null)
        {
            return null;
        }
        MerchantOfferCell cell = NGUITools.AddChild(ItemGrid, MerchantOfferCellPrefab).GetComponent<MerchantOfferCell>();
        if (cell == null)
        {
            return null;
        }
        cell.waitSeconds = _merchant.GetWaitSeconds();
        cell.MerchantId = _merchantId;
        cell.Setup(data, DismissUnlocked);
        cell.Dismiss += OfferCellDismissCallback;
        cell.Sold += OfferCellSoldCallback;
        cell.Unveil += OfferCellUnveilCallback;
        return cell;
    }

    // Lets drags on the object scroll the panel around it.
    protected void ForwardEventsForDrag(GameObject go)
    {
        if (go != null && go.GetComponent<UIDragPanelContents>() == null)
        {
            go.AddComponent<UIDragPanelContents>();
        }
    }

    protected virtual void OfferCellDismissCallback(MerchantOfferCell cell)
    {
        if (_merchant != null && cell != null && cell.data != null)
        {
            cell.Setup(_merchant.DismissOffer(cell.data.index), DismissUnlocked);
        }
    }

    protected virtual void OfferCellSoldCallback(MerchantOfferCell cell)
    {
        if (_merchant != null && cell != null && cell.data != null)
        {
            cell.Setup(_merchant.NewOffer(cell.data.index), DismissUnlocked);
        }
    }

    protected virtual void OfferCellUnveilCallback(MerchantOfferCell cell)
    {
        if (cell != null && cell.data != null)
        {
            cell.Setup(cell.data, DismissUnlocked);
        }
    }
}
