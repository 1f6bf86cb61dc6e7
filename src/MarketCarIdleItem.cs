/*
 * Fills one row of the idle-car list with the car's configured name, image and per-minute earning
 * text. OnPark asks the server to park that car in the visited friend's park, and the parent list
 * closes when the server answers.
 */
using UnityEngine;
using AlnoLor;

public class MarketCarIdleItem : MonoBehaviour
{
    private MarketCarsIdlePanel parent;
    private Car carData;
    private Park parkData;

    public UILabel lblName;
    public UISprite icon;
    public UILabel lblEarn;

    public void SetUp(MarketCarsIdlePanel parent, Car car,Park park)
    {
        if (parent != null && car != null)
        {
            this.parent = parent;
            this.carData = car;
            this.parkData = park;
            updateMsg();
        }
    }

    private void updateMsg()
    {
        CarConf carConf = MarketConfManager.instance.GetCarConf(carData.id, carData.level);
        lblName.text = carConf.name;
        icon.SetSprite(carConf.image);
        lblEarn.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("EarnMin"), carData.preEarn);
    }

    private void OnPark()
    {
        // Sends the friend uid, car id, purchase time and park id, and closes the list only in the
        // response callback.
        FmRequest.SendWithReconnect(657747u, 657747, (p) =>
        {
            parent.Close(false);
        }, null, "lili",
                    ParkSystemManager.Instance.FriendUid,carData.id, carData.buyTime, parkData.id);
    }
}
