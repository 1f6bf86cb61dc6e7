/*
 * Displays one storage item as a card in the vault dialog's list and reports taps to that dialog,
 * which keeps a single card selected. Setup fills in the name, icon and amount, and Selected shows
 * or hides the highlight background.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class ValutCard : SVTouchGridCell {

    public ProtoInventoryItem _item { get; private set; }

    public Transform showPanel;
    public UILabel label_itemName;
    public UISprite sprite_itemIcon;
    public UILabel label_itemAmount;
    public UISprite sprite_normalBG;
    public UISprite sprite_selectBG;

    TradeValutDialog _parent;
    FarmStorageType _type;
    int _amount;

    [HideInInspector]
    public System.Action OverrideAction;

    void Start()
    {
    }

    void Update()
    {
    }

    public override void OnClick()
    {
        // A locked item shows only a toaster with its unlock level and is not selected.
        if(_item.locked())
        {
            ToasterHelper.ShowInfoToaster(_item.levelUnlock + "级解锁！");
            return ;
        }
        if (_parent != null)
        {
            _parent.OnItemCardShowSelected(this);
        }
    }

    public override void OnHeld()
    {
    }

    public override void OnPress(bool pressed)
    {
        if (!pressed)
            return;
    }

    public void Setup(TradeValutDialog parent, ProtoInventoryItem itemInfo, int amount, FarmStorageType type)
    {
        _parent = parent;
        _type = type;

        // A null item hides the card's content and returns, leaving _item and _amount as they
        // were.
        if (itemInfo == null)
        {
            showPanel.gameObject.SetActive(false);
            return;
        }

        _item = itemInfo;
        _amount = amount;

        if (label_itemName != null)
        {
            label_itemName.text = _item.GetItemName();
        }

        if (sprite_itemIcon != null)
        {
            UIHelper.SetIcon (_item.icon, sprite_itemIcon);
        }

        if (label_itemAmount != null)
        {
            label_itemAmount.text = "×" + amount;
        }
    }

    public void Selected(bool select)
    {
        // Only the highlight sprite is toggled, and the normal background is not changed.
        sprite_selectBG.gameObject.SetActive(select);
    }
}
