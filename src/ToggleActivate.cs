/*
 * Shows or hides its GameObject depending on whether the current praise level reaches amount; this
 * applies only to the PriseLevel toggle type.
 */
using UnityEngine;

public class ToggleActivate : MonoBehaviour {

    public ToogleResourceType ToogleType;

    public int amount;

    private void Start()
    {
        // Subscribes for every type, but PriseChange ignores other types. The subscription stays
        // while the object is inactive, so a hidden object is shown again once the level reaches
        // amount.
        MarketNotifications.MarketPraise += PriseChange;
        if(ToogleType == ToogleResourceType.PriseLevel)
            PriseChange(LTComm.Singleton<SuperMarketMgr>.Instance.mPrise);
    }

    private void OnDestroy()
    {
        MarketNotifications.MarketPraise -= PriseChange;
    }

    private void PriseChange(int value)
    {
        if (ToogleType == ToogleResourceType.PriseLevel)
        {
            int _value = MarketConfManager.instance.GetPriseLevel(value);
            this.gameObject.SetActive(_value >= amount);
        }
    }
}
