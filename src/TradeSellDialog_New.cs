/*
 * Builds the sell-offer grid inside a dialog. Setup stores the offer list, then either rebuilds
 * the grid's cells or walks the existing ones, and then wires the help button. Start hides the HUD
 * with a disperse tween and pushes the mini HUD game state. OnDialogClosing undoes both, so the
 * two must stay paired. OnCellSelect keeps at most one cell highlighted at a time.
 */
using System.Collections.Generic;
using UnityEngine;

public class TradeSellDialog_New : MonoBehaviour
{
    public UIGrid sellGrid;
    public GameObject sellCellPrefab;
    public GameObject scrollableHitZone;

    public SVButtonCallDelegate MoreRentInfoButton;
    public SVDialog MoreInfoPrefab;

    public GameObject SpinnerPrefab;
    public UISprite[] sprite_lockbgList;

    /// <summary>
    /// _sellList is the list passed to Setup, and sellDialogList holds the created cell objects in
    /// the same order, so index i of one matches index i of the other.
    /// </summary>
    List<SeafarerOffer> _sellList;
    List<GameObject> sellDialogList;
    TradeSellOfferCell_New selectCell;

    void Start()
    {
        HUDTween.RaiseTween(HUDTweenType.disperse, null);
        if (SVGameStateManager.Instance!=null)
        {
            MiniHudState.Instance.SetPosition(MiniHudState.MiniHudPosition.Right, false);
            SVGameStateManager.Instance.PushGameState(MiniHudState.Instance);
        }
    }

    void Update()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    void OnDialogClosing()
    {
        // Closing this dialog turns storage toasts back on.
        FarmStorageManager.Instance.ToasterEnabled = true;
        if (SVGameStateManager.Instance!=null)
        {
            SVGameStateManager.Instance.PopGameState(MiniHudState.Instance);
        }
        HUDTween.RaiseReset(HUDTweenType.disperse, null);
    }

    public void Setup(List<SeafarerOffer> sellOffers, bool isUpdate)
    {
        _sellList = sellOffers;

        // An isUpdate of false rebuilds every cell. True expects sellDialogList to already hold at
        // least as many entries as the new list, or the indexing in UpdateSell throws.
        if(isUpdate==false)
        {
            PopulateSell();
        }else
        {
            UpdateSell();
        }
        
        MoreRentInfoButton.OnActivateMethod = OpenHelpDialog;
    }

    void PopulateSell()
    {
        // An empty or missing list returns before the spinner is hidden or old cells are removed,
        // so the grid keeps whatever it showed before.
        if (sellGrid == null || sellCellPrefab == null || _sellList == null || _sellList.Count == 0)
            return;

        // Once there are offers to show, the spinner is hidden and every lock background is shown.
        SpinnerPrefab.gameObject.SetActive(false);

        for (int i = 0; i < sprite_lockbgList.Length; i++)
        {
            sprite_lockbgList[i].gameObject.SetActive(true);
        }

        // Detaching each child lowers childCount at once, which is what lets this loop end.
        while (sellGrid.transform.childCount > 0){
            Transform child = sellGrid.transform.GetChild(0);
            child.parent = null; //need to remove the parent bind before destroying so UIGrid.Reposition() wont mess-up the sprite positions
            NGUITools.Destroy(child.gameObject);
        }

        sellDialogList = new List<GameObject>();
        for (var i=0; i<_sellList.Count; i++){
            GameObject go = NGUITools.AddChild(sellGrid.gameObject, sellCellPrefab);
            TradeSellOfferCell_New cell = go.GetComponent<TradeSellOfferCell_New>();
            SeafarerOffer item = _sellList[i];

            // When a scroll hit zone is set, drag, click and scroll on the cell are forwarded to
            // it, so the list can still be scrolled by dragging a cell. Press is not forwarded.
            if (scrollableHitZone != null){
                UIForwardEvents forward = cell.gameObject.AddComponent<UIForwardEvents>();
                forward.onDrag = true;
                forward.onPress = false;
                forward.onClick = true;
                forward.onScroll = true;
                forward.target = scrollableHitZone;
            }
            sellDialogList.Add(go);
        }
        // The grid is repositioned once, after all cells are added.
        UIHelper.ForceRepositionGrid(gameObject, sellGrid);
    }

    void UpdateSell()
    {
        if (sellGrid == null || sellCellPrefab == null || _sellList == null)
            return;

        for (var i = 0; i < _sellList.Count; i++)
        {
            GameObject DialogObj = sellDialogList[i];
            if (DialogObj != null){
            }
        }
    }

    void OpenHelpDialog(SVButtonCallDelegate calldelegate)
    {
        if (MoreInfoPrefab != null){
            SVUIManager.Instance.OpenDialog(MoreInfoPrefab);
        }
    }

    void OnBuyGoodsButtonTap()
    {
    }

    public void OnCellSelect(TradeSellOfferCell_New cell){
        // Tapping the already selected cell does nothing. Otherwise the old cell is cleared before
        // the new one is highlighted.
        if (selectCell == cell)
            return;

        if (selectCell != null) {
            selectCell.Selected(false);
        }
        selectCell = cell;
        selectCell.Selected(true);
    }
}
