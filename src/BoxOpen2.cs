/*
 * Shows gift pack 2 and grants its items after a payment. Start fills two labels from the first
 * two items of the gift and picks the description text and tips visibility by the same four-part
 * GameCenter check that OnConfirmClick uses. OnConfirmClick builds an award action that spawns a
 * doober for each item, adds each item to the currency inventory and closes the dialog, then sets
 * payment callbacks before starting a charge.
 */
using UnityEngine;
/// <summary>
/// 全民π卡界面
/// </summary>
public class BoxOpen2 : MonoBehaviour {
    public UILabel label1;
    public UILabel label2;
    public UILabel pay_desc_label;
    public GameObject tips;
    // Use this for initialization
    public void Start () {
        // Whenever either label is assigned, gift 2 must hold at least two items.
        Currency cc = IAPManager_New.Instance.GetGift(2);
        if(label1 != null)
            label1.text = cc.items[0].amount.ToString();
        if (label2 != null)
            label2.text = cc.items[1].amount.ToString();

        if (GameCenter.Instance.IsCMCC() && !GameCenter.Instance.MonthCardMobileBuyed && GameCenter.Instance.IsShowCMMonthlyGift && GameCenter.Instance.InCMPriceRange(12))
        {
            pay_desc_label.text = "订购开心畅玩包即可获赠超值礼包,费用12元每月。订购期间每天可以领取金币x2000、现金x20、铲子x5,点击购买即可获得。";
            tips.SetActive(false);
        }
        else
        {
            pay_desc_label.text = "本次需支付资费12元，是否确认支付";
            tips.SetActive(true);
        }
    }

	public void OnConfirmClick()
	{
        Currency curr = IAPManager_New.Instance.GetGift(2);
        System.Action award = () =>
        {
            foreach (Currency.Item item in curr.items)
            {
                // Random offsets come from -50 to 49 times 0.01, so each doober lands between -0.5
                // and 0.49 on x and y, at z -1.
                Vector3 myRandomLocation =
                new Vector3(UnityEngine.Random.Range(-50, 50) * .01f,
                UnityEngine.Random.Range(-50, 50) * .01f, -1f); // put gifts close to the center of the map.
                GameObject dooberGO = SVUIManager.Instance.CreateDooberForResource(item.key, item.amount, myRandomLocation, 0, 0, false);
                SVDoober doober = dooberGO.GetComponent<SVDoober>();
                doober.transform.position = myRandomLocation;
                doober.PauseTime = 1f;
                doober.DisperseOnMap = false;
                doober.TextColor = new Color(1f, 1f, 1f);
                doober.EnableDooberSize = true;
                doober.DefaultPaticleName = "Doober_Sparkle_01";
                // The amount is credited by the call below, not by the doober, which has
                // addInventory off.
                doober.addInventory = false;
                InventoryHelper.Currency.Add(item.key, item.amount, "boxopen2", false);
            }

            SVUIManager.Instance.CloseDialog(this.gameObject);
        };
        if (GameCenter.Instance.IsCMCC() && !GameCenter.Instance.MonthCardMobileBuyed && GameCenter.Instance.IsShowCMMonthlyGift && GameCenter.Instance.InCMPriceRange(12))
        {
            // Here a successful doNewCharge sets MonthCardMobileBuyed before awarding; a failure
            // clears the current pay id, type and position and retries with a plain doCharge for
            // the gift's payId, whose success only awards.
            PaymentUnityManager.PaymentCallback = () =>
            {
                GameCenter.Instance.MonthCardMobileBuyed = true;
                award();
            };
            PaymentUnityManager.FailCallback = () =>
            {
                
                PaymentSDK.getInstance.curPayId = -1;
                PaymentSDK.getInstance.curPayType = -1;
                PaymentSDK.getInstance.curPayPos = -1;
                PaymentUnityManager.PaymentCallback = () =>
                {
                    award();
                };
                PaymentSDK.getInstance.doCharge(curr.payId, 59);
            };
            PaymentSDK.getInstance.doNewCharge(201, 59);
        }
        else
        {
            PaymentUnityManager.PaymentCallback = () =>
            {
                award();
            };
            PaymentSDK.getInstance.doCharge(curr.payId, 59);
        }
    }
}
