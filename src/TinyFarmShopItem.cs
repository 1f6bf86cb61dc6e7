/*
 * Shows one shop entry and handles buying it. Setup copies the category's name, icon atlas, price
 * icon and amount, and hot-sale flag into the widgets, and points forwarded events at the shop's
 * drag zone. A buy click first checks the animal count against the limit. It then pays in the
 * price currency if the player holds enough, or else offers to cover the shortfall in "key". A
 * completed purchase ends in OnBuyAnimalItem, which spawns the animal and closes the parent shop
 * dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TinyFarmShopItem : MonoBehaviour
{
    public UIForwardEvents _event;
    private GameObject parent;
    private TinyFarmAnimalsCategory tinyFarmAnimalsCategory;

    public UILabel nameLabel;
    public UISprite iconSprite;
    public UISprite costSprite;
    public UILabel costLabel;
    public GameObject hotSaleGroup;

    // Use this for initialization
    void Start()
    {

    }

    public void Setup(GameObject parent, TinyFarmAnimalsCategory obj, GameObject dragPanelContents_Event)
    {
        if (dragPanelContents_Event != null && _event != null)
        {
            _event.target = dragPanelContents_Event;
        }

        this.parent = parent;
        this.tinyFarmAnimalsCategory = obj;

        if (nameLabel != null)
        {
            nameLabel.text = tinyFarmAnimalsCategory.name;
        }
        if (iconSprite != null)
        {
            iconSprite.atlas = Resources.Load<UIAtlas>(tinyFarmAnimalsCategory.atlas);
            iconSprite.spriteName = "zxxz01";
            iconSprite.MakePixelPerfect();
            UISpriteAnimation animation = iconSprite.GetComponent<UISpriteAnimation>();
            animation.namePrefix = "zxdj";
            animation.framesPerSecond = 5;
        }
        if (costSprite != null)
        {
            costSprite.spriteName = tinyFarmAnimalsCategory.buyPrice.Icon;
        }
        if (costLabel != null)
        {
            costLabel.text = tinyFarmAnimalsCategory.buyPrice.amount.ToString();
        }
        // The hot-sale group is shown only when isHot equals 1; any other value hides it.
        if (tinyFarmAnimalsCategory.isHot.Equals(1))
        {
            hotSaleGroup.SetActive(true);
        }
        else
        {
            hotSaleGroup.SetActive(false);
        }

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnBuyButtonClick()
    {
        // When the count is at or above the limit, the dialog sells one extra slot for
        // addAnimalsNumLimitePrice of "key" and raises the limit. The animal itself is not bought
        // on this click.
        if (TinyFarmManager.GetAnimalsNum() >= TinyFarmManager.animalsMaxNum)
        {
            SVGenericDialog.Open("提示", string.Format("宠物已经到达上限，是否花费{0}现金增加1个宠物上限?", TinyFarmManager.addAnimalsNumLimitePrice), "购买", delegate
            {
                if (InventoryHelper.Currency.GetCount("key") >= TinyFarmManager.addAnimalsNumLimitePrice)
                {
                    InventoryHelper.DeductRequirements(new Dictionary<string, int> { { "key", TinyFarmManager.addAnimalsNumLimitePrice } }, InventoryHelper.Currency, "FastMateAnimals");
                }
                else
                {
                    SVEngineNotifications.RaiseNeedMorePremiumCurrency("TinyFarmAnimalsInfo", "FastGrowAnimals", TinyFarmManager.addAnimalsNumLimitePrice, null);
                    return;
                }
                TinyFarmManager.animalsMaxNum++;
            });
            return;
        }
        var cost_name = tinyFarmAnimalsCategory.buyPrice.key;
        var cost_num = tinyFarmAnimalsCategory.buyPrice.amount;
        if (InventoryHelper.Currency.GetCount(cost_name) >= cost_num)
        {
            InventoryHelper.DeductRequirements(new Dictionary<string, int> { { cost_name, cost_num } }, InventoryHelper.Currency, "FastMateAnimals");
        }
        else
        {
            // A "key" price has no substitute, so a shortfall only raises the premium-currency
            // notice.
            if (cost_name == "key")
            {
                SVEngineNotifications.RaiseNeedMorePremiumCurrency("TinyFarmAnimalsInfo", "FastGrowAnimals", cost_num, null);
            }
            else
            {
                Dictionary<string, int> requirements = new Dictionary<string, int>();
                requirements.Add(cost_name,cost_num);
                string title = string.Empty;
                string log = "你没有足够金币购买" + tinyFarmAnimalsCategory.name;
                BuyThroughDialog ext = null;
                // cost is the "key" price computed for the missing part of the requirement. The
                // confirm callback deducts that cost along with all of the player's current
                // "coin".
                int cost = InventoryHelper.GetRemainingItemsCost(requirements, InventoryHelper.Currency);
                BuyThroughDialog.Open(title, log, "购买", cost.ToString(), () =>
                {
                    if (InventoryHelper.Currency.GetCount("key") >= cost)
                    {
                        InventoryHelper.DeductRequirements(new Dictionary<string, int> { { "key", cost }, { "coin", InventoryHelper.Currency.GetCount("coin") } }, InventoryHelper.Currency, "FastMateAnimals");
                        OnBuyAnimalItem();
                    }
                    else
                    {
                        SVEngineNotifications.RaiseNeedMorePremiumCurrency("TinyFarmAnimalsInfo", "FastGrowAnimals", cost, null);
                        return;
                    }
                }, () =>
                {
                    return;
                }, ext, tinyFarmAnimalsCategory);
            }
            return;
        }
        OnBuyAnimalItem();
    }

    void OnBuyAnimalItem()
    {
        // The new animal is placed at a random offset of -120 to 119 on both x and y, because the
        // integer Random.Range excludes its upper bound.
        GameObject animalObj = TinyFarm.Instance.BuyAnimals(tinyFarmAnimalsCategory.id, new Vector3(UnityEngine.Random.Range(-120, 120), UnityEngine.Random.Range(-120, 120), 0));
        // parent is the shop GameObject passed in by TinyFarmShop.UpdateContentItems, so this
        // closes the shop dialog that holds the item.
        SVUIManager.Instance.CloseDialog(parent.gameObject, false);
        TinyFarmManager.ShowBouncyArrow(animalObj);
    }
}
