// A required item of a farm scene: shows how many the player has of the amount needed and follows inventory changes.
using System;
using UnityEngine;

public class FarmSceneItemCell : MonoBehaviour
{
    public delegate void AdventureRequirementsBuyoutHandler(string currency, int cost, string ruinId, string[] items, int[] amounts);

    public static event AdventureRequirementsBuyoutHandler AdventureRequirementsBuyout;

    public UISprite Icon;
    public UILabel CountLabel;
    public GameObject BuyButton;
    public UILabel CostLabel;
    public GameObject Doinker;
    public bool DisableTooltip;

    private RuinBehavior _ruin;
    private ProtoInventoryItem _item;
    private int _required;
    private bool _listening;

    public static void RaiseAdventureRequirementsBuyout(string currency, int cost, string ruinId, string[] items, int[] amounts)
    {
        if (AdventureRequirementsBuyout != null)
        {
            AdventureRequirementsBuyout(currency, cost, ruinId, items, amounts);
        }
    }

    public void Setup(RuinBehavior ruin, ProtoInventoryItem item, int required)
    {
        _ruin = ruin;
        _item = item;
        _required = required;
        if (Icon != null && item != null)
        {
            Icon.spriteName = item.icon;
        }
        Refresh();
        if (!_listening)
        {
            SVEngineNotifications.ResourceChanged += OnResourceChanged;
            _listening = true;
        }
    }

    public RuinBehavior Ruin
    {
        get { return _ruin; }
    }

    public bool HasEnough
    {
        get { return _item != null && InventoryHelper.Currency.GetCount(_item.id) >= _required; }
    }

    public void IgnoreResourceChanged()
    {
        if (_listening)
        {
            SVEngineNotifications.ResourceChanged -= OnResourceChanged;
            _listening = false;
        }
    }

    private void OnDestroy()
    {
        IgnoreResourceChanged();
    }

    private void OnResourceChanged(string inventoryName, string itemName, int amount, int delta, bool allowMaxOverflow)
    {
        if (_item != null && itemName == _item.id)
        {
            Refresh();
        }
    }

    private void Refresh()
    {
        if (CountLabel != null && _item != null)
        {
            CountLabel.text = InventoryHelper.Currency.GetCount(_item.id) + "/" + _required;
        }
        if (Doinker != null)
        {
            Doinker.SetActive(!HasEnough);
        }
    }
}
