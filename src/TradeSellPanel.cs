/*
 * Fills a grid with one TradeSellOfferCell_New per sell offer and gives each cell its offer,
 * acting as the parent those cells report taps to. Setup always rebuilds from scratch through
 * populateSell. updateSell re-runs Setup on the cells already created, matching cells to offers by
 * index. OnCellSelect and SelectCell track the single highlighted cell.
 */
using System.Collections.Generic;
using UnityEngine;

public class TradeSellPanel : MonoBehaviour {

    public UIGrid sellGrid;
    public GameObject sellCellPrefab;
    public GameObject scrollableHitZone;

    public SVButtonCallDelegate MoreRentInfoButton;
    public SVDialog MoreInfoPrefab;

    public GameObject SpinnerPrefab;
    public UISprite[] sprite_lockbgList;

    List<SeafarerOffer> _sellList;
    List<GameObject> sellDialogList;
    TradeSellOfferCell_New selectCell;

    void Start()
    {
        // The help button is wired once in Start, not on each Setup.
        MoreRentInfoButton.OnActivateMethod = OpenHelpDialog;
    }

    void Update()
    {
    }

    void OnDestroy()
    {
    }

    public void Setup(List<SeafarerOffer> sellOffers)
    {
        _sellList = sellOffers;
        populateSell();
    }

    void populateSell()
    {
        // An empty list exits early, leaving the spinner and any old cells untouched.
        if (sellGrid == null || sellCellPrefab == null || _sellList == null || _sellList.Count == 0)
            return;

        SpinnerPrefab.gameObject.SetActive(false);
        for (int i = 0; i < sprite_lockbgList.Length; i++)
        {
            sprite_lockbgList[i].gameObject.SetActive(true);
        }

        // Each detach drops childCount immediately, so the loop finishes.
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
            cell.Setup(this, item);
            // Any FriendSellOfferCell on the new instance is destroyed, so the instance acts as a
            // sell cell.
            Destroy(go.GetComponent<FriendSellOfferCell>());

            // Drag, click and scroll are forwarded to the hit zone, but press is not.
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
        UIHelper.ForceRepositionGrid(gameObject, sellGrid);
    }

    void updateSell()
    {
        if (sellGrid == null || sellCellPrefab == null || _sellList == null)
            return;

        // This needs sellDialogList from an earlier populateSell with at least as many entries as
        // _sellList. Destroyed cells compare equal to null and are skipped.
        for (var i = 0; i < _sellList.Count; i++){
            GameObject DialogObj = sellDialogList[i];
            if (DialogObj != null){
                TradeSellOfferCell_New cell = DialogObj.GetComponent<TradeSellOfferCell_New>();
                cell.Setup(this, _sellList[i]);
            }
        }
    }

    void OpenHelpDialog(SVButtonCallDelegate calldelegate)
    {
        if (MoreInfoPrefab != null){
            SVUIManager.Instance.OpenDialog(MoreInfoPrefab);
        }
    }

    public void OnCellSelect(TradeSellOfferCell_New cell){
        // Re-selecting the current cell is ignored. Otherwise the previous highlight is cleared
        // first.
        if (selectCell == cell)
            return;

        if (selectCell != null) {
            selectCell.Selected(false);
        }
        selectCell = cell;
        selectCell.Selected(true);
    }

    public TradeSellOfferCell_New SelectCell
    {
        get { return selectCell; }
    }
}
