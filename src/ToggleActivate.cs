using UnityEngine;

public class ToggleActivate : MonoBehaviour {

    public ToogleResourceType ToogleType;

    public int amount;

    private void Start()
    {
        MarketNotifications.MarketPraise += PriseChange;
        if(ToogleType == ToogleResourceType.marketPraise)
            PriseChange(LTComm.Singleton<SuperMarketMgr>.Instance.mPrise);
    }

    private void OnDestroy()
    {
        MarketNotifications.MarketPraise -= PriseChange;
    }

    private void PriseChange(int value)
    {
        if (ToogleType == ToogleResourceType.marketPraise)
        {
            int _value = MarketConfManager.instance.GetPriseLevel(value);
            this.gameObject.SetActive(_value >= amount);
        }
    }
}
