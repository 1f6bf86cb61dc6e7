using UnityEngine;

// One shelf decoration of the decoration pop-up: name, icon, price and how many the player owns;
// a click selects it for placing on a shelf.
public class MarketShelfDecorateItem : MonoBehaviour
{
    public UILabel lblName;
    public UISprite spriteIcon;
    public UILabel lblPrice;
    public UISprite spriteCost;
    public UILabel lblKucun;

    private MarketShelveDecorateConf conf;

    public void Init(MarketShelveDecorateConf decorateConf)
    {
        conf = decorateConf;
        if (lblName != null)
        {
            lblName.text = conf.name;
        }
        if (lblPrice != null && conf.cost != null)
        {
            lblPrice.text = string.Format("x{0}", conf.cost.amount);
        }
        if (spriteCost != null && conf.cost != null)
        {
            spriteCost.SetSprite(conf.cost.key == "coin" ? "coin" : "key");
        }
        if (spriteIcon != null)
        {
            spriteIcon.SetSprite(conf.image);
        }
        if (lblKucun != null)
        {
            MarketShelveNumData owned = LTComm.Singleton<SuperMarketMgr>.Instance.GetShelfDecorateNumData(conf.id);
            lblKucun.text = (owned != null ? owned.num : 0).ToString();
        }
    }

    void OnClick()
    {
        if (conf != null)
        {
            MarketNotifications.RaiseMarketDecorateSelect(conf);
        }
    }
}
