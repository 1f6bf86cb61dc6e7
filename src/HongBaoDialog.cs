using System.Collections.Generic;
using UnityEngine;

// The red packet offer shown when the flying red packet is tapped: today's pack, bought through the payment SDK.
public class HongBaoDialog : MonoBehaviour
{
    public static HongBaoDialog Instance;
    public static List<HongBao> hongBao = new List<HongBao>();

    public UILabel nameLabel;
    public UILabel costLabel;
    public UILabel itemsLabel;
    public GameObject closeButton;

    private HongBao current;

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

    // Shows the pack of today's flight (BezierHongBao.index); forced hides the close button.
    public void Setup(bool forced)
    {
        if (closeButton != null)
        {
            closeButton.SetActive(!forced);
        }
        if (hongBao.Count == 0)
        {
            return;
        }
        current = hongBao[Mathf.Clamp(BezierHongBao.index - 1, 0, hongBao.Count - 1)];
        if (nameLabel != null)
        {
            nameLabel.text = current.name;
        }
        if (costLabel != null)
        {
            costLabel.text = string.Format("￥{0}", current.cost);
        }
        if (itemsLabel != null)
        {
            List<string> parts = new List<string>();
            foreach (Currency.Item item in current.items)
            {
                parts.Add(item.key + " x" + item.amount);
            }
            itemsLabel.text = string.Join("  ", parts);
        }
    }

    void OnBuy()
    {
        if (current == null)
        {
            return;
        }
        HongBao bought = current;
        PaymentUnityManager.PaymentCallback = () =>
        {
            foreach (Currency.Item item in bought.items)
            {
                InventoryHelper.Currency.Add(item.key, item.amount, "HongBao");
            }
            SVGameManager.RequestSaveUserBlob();
            OnClose();
        };
        PaymentSDK.getInstance.doCharge((int)PayPoint.Paypoint_HongBao, 48);
    }

    void OnClose()
    {
        if (this != null)
        {
            Destroy(gameObject);
        }
    }
}
