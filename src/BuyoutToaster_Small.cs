using System;
using UnityEngine;

// The small "finish now for cash" toaster: says what is bought and for how much; the buy button pays the
// cash and runs the buyout.
public class BuyoutToaster_Small : MonoBehaviour
{
    public static BuyoutToaster_Small Instance;

    public UILabel descLabel;
    public UILabel costLabel;

    private string statsClass;
    private string statsFamily;
    private int hardCost;
    private Action callback;
    private bool clicked;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void Setup(string desc, string statsClass, string statsFamily, int hardCost, Action callback)
    {
        this.statsClass = statsClass;
        this.statsFamily = statsFamily;
        this.hardCost = hardCost;
        this.callback = callback;
        if (descLabel != null)
        {
            descLabel.text = desc;
        }
        if (costLabel != null)
        {
            costLabel.text = hardCost.ToString();
        }
    }

    void OnBuyButtonClick()
    {
        if (clicked)
        {
            return;
        }
        string currency = InventoryHelper.HardCurrency;
        if (InventoryHelper.Currency.GetCount(currency) < hardCost)
        {
            SVEngineNotifications.RaiseNeedMorePremiumCurrency(statsClass, statsFamily, hardCost);
            return;
        }
        clicked = true;
        InventoryHelper.Currency.Remove(currency, hardCost, statsClass + "_" + statsFamily);
        if (callback != null)
        {
            callback();
        }
        SVUIManager.Instance.CloseDialog(gameObject);
    }
}
