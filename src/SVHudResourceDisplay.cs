// A HUD counter of one resource (coins, keys...): shows the amount, counting up or down to a new value.
using System.Collections;
using UnityEngine;
using CYRINO.Dravalin.ZLocalization;

public class SVHudResourceDisplay : MonoBehaviour
{
    public string ResourceName;
    public UILabel AmountLabel;
    public GameObject PlusIcon;
    // Where doobers of this resource fly to.
    public GameObject DooberAnchor;
    public bool ShowMax;
    public Color AboveInventoryMaxColor = Color.red;
    public float countDuration = 0.5f;

    protected int Amount;

    // The amount shown; setting it shows it at once.
    public virtual int tweenedAmount
    {
        get { return Amount; }
        set
        {
            Amount = value;
            if (AmountLabel != null)
            {
                AmountLabel.text = LocaleFormatter.formatNumber(Amount, "number");
            }
        }
    }

    public virtual bool DisplaysResource(string resourceName)
    {
        return resourceName == ResourceName;
    }

    void OnEnable()
    {
        if (!string.IsNullOrEmpty(ResourceName) && SVPlayer.Instance != null)
        {
            SVInventory currency = SVPlayer.Instance.GetInventory("currency");
            if (currency != null)
            {
                tweenedAmount = currency.GetCount(ResourceName);
            }
        }
    }

    // Shows the new amount, counting to it when it changed by delta.
    public void SetDisplayAmount(string resourceName, int amount, int delta)
    {
        if (!DisplaysResource(resourceName))
        {
            return;
        }
        StopCoroutine("CountTo");
        if (delta == 0 || !gameObject.activeInHierarchy)
        {
            tweenedAmount = amount;
        }
        else
        {
            StartCoroutine("CountTo", amount);
        }
    }

    private IEnumerator CountTo(int target)
    {
        int from = tweenedAmount;
        float t = 0f;
        while (t < countDuration)
        {
            t += Time.deltaTime;
            tweenedAmount = (int)Mathf.Lerp(from, target, Mathf.Clamp01(t / countDuration));
            yield return null;
        }
        tweenedAmount = target;
    }
}
