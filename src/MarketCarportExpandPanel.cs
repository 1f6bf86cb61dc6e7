/*
 * Shows the carport upgrade from the current capacity to one more slot, together with its cost. On
 * expand it checks local currency and sends the request. After the response it deducts the
 * currency, closes and asks the cars panel to refresh its capacity.
 */
using UnityEngine;
using AlnoLor;

public class MarketCarportExpandPanel : MonoBehaviour
{
    private CarportExpand carportExpand;

    public UILabel lblCurCapacity;
    public UILabel lblNextCapacity;

    public UISprite spCostIcon;
    public UILabel lblCost;


    public void SetUp(CarportExpand data)
    {
        if (data == null)
        {
            return;
        }
        carportExpand = data;
        updateMsg();
    }

    private void updateMsg()
    {
        lblCurCapacity.text = carportExpand.curCapacity.ToString();
        // The next capacity is always the current one plus one, e.g. 5 shows 6.
        lblNextCapacity.text = (carportExpand.curCapacity + 1).ToString();

        spCostIcon.SetSprite(carportExpand.cost.Icon, false, false, true);
        lblCost.text = carportExpand.cost.amount.ToString();
    }

    private void OnExpand()
    {
        if (InventoryHelper.Currency.GetCount(carportExpand.cost.key) >= carportExpand.cost.amount)
        {
            FmRequest.SendWithReconnect(657744u, 657744, (p) =>
            {
                InventoryHelper.Currency.Remove(carportExpand.cost.key, carportExpand.cost.amount, "CarportExpand");
                OnClose();
                if (MarketCarsPanel.Instance != null)
                {
                    MarketCarsPanel.Instance.UpdateCapacityMsg();
                }
            }, null, string.Empty);
        }
        else
        {
            // Without enough currency, the need-more-currency notification is raised and the panel
            // stays open.
            SVEngineNotifications.RaiseNeedMorePremiumCurrency(string.Empty, string.Empty, carportExpand.cost.amount, null, false, carportExpand.cost.key);
        }
    }

    private void OnClose()
    {
        SVUIManager.Instance.CloseDialog(gameObject);
    }
}
