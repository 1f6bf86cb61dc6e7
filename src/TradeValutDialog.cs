/*
 * Lists the items held in one storage type as selectable cards in a streaming scroll panel.
 * Populate builds the item list and resets the panel, which calls PerformFetch for slices of that
 * list and PopulateCell for each cell it creates. Tapping a card calls OnItemCardShowSelected,
 * which moves the highlight and hands the card to the TradeDialsDialog on dialsPanel. Closing the
 * dialog reopens the buy dialog through SeafarerManager_New.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;
using CYRINO.Dravalin.ZLocalization;

public class TradeValutDialog : MonoBehaviour, ISVStreamingScrollPanel {
    public delegate void OverrideActionDelegate(string selectedItem);

    public float ClippingCenterX = 40f;

    public FarmStorageType Type;

    public SVStreamingScrollPanelDataManager StreamingScrollPanelDataManager;
    DateTime repopulateTime;
    List<ProtoInventoryItem> _items = null;

    public OverrideActionDelegate OverrideAction;
    public Transform dialsPanel;
    public Transform dialsPanelTarget;
    ValutCard selectCard;

    void Start()
    {
        Populate();
        // repopulateTime is set to one hour after the first Populate.
        repopulateTime = DateTime.Now.AddHours(1);
    }

    void Update()
    {
    }

    void OnDestroy()
    {
    }

    void OnDialogClosing()
    {
        SeafarerManager_New.Instance.OpenBuyDialog(true);
    }

    void showDials(){
        var dialg = dialsPanel.GetComponent<TradeDialsDialog>();
        dialg.SetUp(gameObject, selectCard);
    }

    public void OnItemCardShowSelected(ValutCard card){
        // Re-tapping the selected card is ignored, so the dials are set up only when the selection
        // changes.
        if (selectCard == card)
            return;

        if (selectCard != null) {
            selectCard.Selected(false);
        }
        selectCard = card;
        selectCard.Selected(true);
        showDials();
    }    

    public void Populate()
    {
        _items = GetItemsToShow();

        StreamingScrollPanelDataManager.Reset(true);

        if (StreamingScrollPanelDataManager.StreamingPanel.DragPanel != null)
        {
            var panel = StreamingScrollPanelDataManager.StreamingPanel.DragPanel.gameObject.GetComponent<UIPanel>();

            if (panel != null)
            {
                // Only the clip center x is replaced with ClippingCenterX. The y center, width and
                // height stay as they were.
                panel.clipRange = new Vector4(ClippingCenterX, panel.clipRange.y, panel.clipRange.z, panel.clipRange.w);
            }
        }
    }

    public void PerformFetch(int fetchOffset, int fetchLimit, SVStreamingScrollPanelDataManager.FetchDataCallback callback)
    {   //懒加载界面元素时会被调用
        if (_items != null && callback != null)
        {
            // The slice starting at fetchOffset is cast to object, because the callback takes a
            // List<object>.
            var itemsCast = new List<object>(_items.GetRangeSafe(fetchOffset, fetchLimit).Cast<object>());
            callback(fetchOffset, fetchLimit, itemsCast);
        }
    }

    public void PopulateCell(GameObject cellGameObject, object data)
    {   //每次生成Cell都会被调用
        ProtoInventoryItem itemInfo = (ProtoInventoryItem)data;
        ValutCard cell = cellGameObject.GetComponent<ValutCard>();

        if (cell != null)
        {
            GameObject dragableAreaObj = StreamingScrollPanelDataManager.StreamingPanel.ScrollableHitZone;

            // Cards for a null entry, an item without an id, or an item whose maxSeafaringAmount
            // is below 1 are destroyed at once instead of shown.
            if (itemInfo == null || itemInfo.id == null || itemInfo.maxSeafaringAmount < 1){
                NGUITools.DestroyImmediate(cellGameObject);
            }
            else
            {
                // The amount shown is read from this dialog's storage Type at the moment the cell
                // is built.
                int amount = FarmStorageManager.Instance.GetItemCount(Type, itemInfo.id);

                cell.Setup(this, itemInfo, amount, Type);

                if (OverrideAction != null)
                {
                    // The wrapper captures this item's id and checks OverrideAction again at tap
                    // time, so clearing it later stops the call.
                    cell.OverrideAction = delegate {  
                        if (OverrideAction != null){
                            OverrideAction(itemInfo.id);
                        }
                    };
                }

                if (dragableAreaObj != null)
                {
                    // Unlike the sell grids, press is forwarded here as well.
                    UIForwardEvents forward = cell.gameObject.AddComponent<UIForwardEvents>();
                    forward.onDrag = true;
                    forward.onPress = true;
                    forward.onClick = true;
                    forward.onScroll = true;
                    forward.target = dragableAreaObj;
                }
            }
            // The grid is repositioned after every cell, including one just destroyed, so gaps
            // close.
            UIHelper.ForceRepositionGrid(gameObject, StreamingScrollPanelDataManager.StreamingPanel.Grid);
        }
    }

    protected virtual List<ProtoInventoryItem> GetItemsToShow()
    {
        Dictionary<string, ProtoInventoryItem> dict = SVProtoDatabase.GetDataByType<ProtoInventoryItem>(true);

        var list = new List<ProtoInventoryItem>();
        IEnumerator<KeyValuePair<string, int>> enumerator = FarmStorageManager.Instance.GetItems(Type).GetEnumerator();
        ProtoInventoryItem itemInfo;
        try {
            while (enumerator.MoveNext()) {
                KeyValuePair<string, int> keyPair = enumerator.Current;
                string key = keyPair.Key;
                int amount = keyPair.Value;
                // Storage entries with a zero amount, with no matching proto item, or hidden from
                // storage are skipped.
                if (amount == 0 || !dict.TryGetValue(key, out itemInfo))
                    continue;
                if (!itemInfo.showInStorage)
                    continue;
                list.Add(itemInfo);
            }
        } finally {
        }

        // Items are sorted by name with string.CompareTo, so the order is culture-sensitive.
        list.Sort((ProtoInventoryItem a, ProtoInventoryItem b) => {
            return a.GetItemName().CompareTo(b.GetItemName());
        });
        return list;
    }

    private void TweenPanel(Transform t, Vector3 target, float deployDuration)
    {
        TweenParms tween = (new TweenParms()).Ease(EaseType.EaseOutBack).Prop("localPosition", target);
        // Any running tween on t is finished first so the new one does not fight it. EaseOutBack
        // overshoots the target slightly before settling.
        HOTween.Complete(t);
        HOTween.To(t, deployDuration, tween);
    }
}
