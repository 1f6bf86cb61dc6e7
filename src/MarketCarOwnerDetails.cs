/*
 * Shows the owner avatar, name and running earnings of a car parked in a park, with a self or
 * other background depending on whether the car belongs to the local player. init seeds the
 * elapsed seconds from server time and starts the base timer, and Update refreshes the total each
 * frame.
 */
using UnityEngine;

public class MarketCarOwnerDetails : MarketParkTimer
{
    public Park parkData;

    private MarketCarParking parent;

    public UISprite userIcon;
    public UILabel lblUserName;
    public UILabel lblTotalEarns;

    public GameObject Bg_Self;
    public GameObject Bg_Others;

    private void Update()
    {
        updateMsg();
    }

    public void SetUp(Park park, MarketCarParking parent)
    {
        if (park == null)
            return;

        this.parkData = park;
        this.parent = parent;
        init();
    }

    public void init()
    {
        MarketIconManager.SetUserIcon(parkData.carUserHeadIcon, userIcon);
        lblUserName.text = parkData.carUserName;
        parkTimes = (int)(SVTime.ServerTimeUnix() - parkData.car.parkTimeStart);
        ParkTimer(parkData.car.parkTimeMax);

        if (parkData.carUid == (long)ParkSystemManager.Instance.SelfUid)
        {
            Bg_Self.SetActive(true);
            Bg_Others.SetActive(false);
        }
        else
        {
            Bg_Self.SetActive(false);
            Bg_Others.SetActive(true);
        }

    }

    private void updateMsg()
    {
        if (isUpdate)
        {
            int remain = parkData.car.parkTimeMax - parkTimes;
            // Uses remain >= 0, so at exactly zero the label still follows parkTimes. Once past
            // the max, the total is fixed at parkTimeMax and updates stop.
            if (remain >= 0)
            {
                lblTotalEarns.text = parkData.car.GetCarEarn(parkTimes).ToString();
            }
            else
            {
                lblTotalEarns.text = parkData.car.GetCarEarn(parkData.car.parkTimeMax).ToString();
                isUpdate = false;
            }
        }
    }

    private void OnCarInParkDetails()
    {
        parent.OnParkDetail();
    }

    private void OnApplicationPause(bool pause)
    {
        // On resume the elapsed time is recomputed from server time, so time spent paused is
        // counted.
        if (!pause)
        {
            parkTimes = (int)(SVTime.ServerTimeUnix() - parkData.car.parkTimeStart);
        }
    }

}
