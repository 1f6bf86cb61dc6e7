/*
 * Shows a car config's image, name, purchase price, earning and maximum park time in a popup. The
 * content and arrow are placed on the side given by the tween direction, and on close the popup
 * scales down before it is destroyed.
 */
using UnityEngine;

public class MarketCarIntroducePanel : MonoBehaviour
{
    private CarConf carConf;

    public UISprite spIcon;
    public UILabel lblName;
    public UILabel lblPrice;
    public UILabel lblEarn;
    public UILabel lblMaxTime;

    public UISprite spPrice;


    public GameObject content;

    public Vector3[] contentPos;

    public GameObject[] arrows;

    private TweenDir tweenDir;

    public void SetUp(CarConf conf,TweenDir dir)
    {
        if (conf!=null)
        {
            this.carConf = conf;
            this.tweenDir = dir;
            updateMsg();
        }
    }

    private void updateMsg()
    {
        spIcon.SetSprite(carConf.image, false, false, true);
        lblName.text = carConf.name;

        // The price always comes from the level 0 config of the same car id, whatever level conf
        // has.
        Currency.Item priceItem = MarketConfManager.instance.GetCarConf(carConf.id,0).upgradeCurrency;
        lblPrice.text = priceItem.amount.ToString();
        spPrice.SetSprite(priceItem.Icon, false, false, true);

        lblEarn.text = carConf.earn.amount.ToString();
        lblMaxTime.text = SVTime.SecondsAsFormattedStringNew(carConf.maxParkTime, GameCenter.Instance.GameLanguage);

        // Left uses arrows[1] and contentPos[1], right uses index 0, and any other direction
        // leaves both unchanged.
        if (tweenDir == TweenDir.left)
        {
            arrows[0].SetActive(false);
            arrows[1].SetActive(true);
            content.transform.localPosition = contentPos[1];
        }
        else if (tweenDir == TweenDir.right)
        {
            arrows[0].SetActive(true);
            arrows[1].SetActive(false);
            content.transform.localPosition = contentPos[0];
        }
    }

    private void OnClose()
    {
        // Shrinks to 0.01 scale over 0.1 and destroys the object in the completion callback.
        MarketTools.TweenScale(gameObject, new Vector3(0.01f, 0.01f, 1f), 0.1f, destroy);
    }
    private void destroy()
    {
        Destroy(gameObject);
    }

}
