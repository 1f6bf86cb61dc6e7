/*
 * Shows a badge with the longest pending car-arrival time in the parking system. It refreshes at
 * start and on every car-data change notification. While the park system is locked, the badge is
 * simply hidden.
 */
using UnityEngine;

public class CarsTips : MonoBehaviour
{
    
    public GameObject objAlert;
    public UILabel lblCount;

    void Start()
    {
        // Subscribed here and removed in OnDestroy, so refreshes stop once this object is gone.
        MarketNotifications.CarDataChange += updateMsg;
        updateMsg();


    }


    void updateMsg()
    {
        if(!MarketConst.ParkSysUnlock)
        {
            objAlert.SetActive(false);
            return;
        }
        // The send runs one frame out and the read two frames out, so the manager is always read a
        // frame after the request goes out.
        CoroutineHelper.StartYieldWaitFramesCallback(1, () =>
        {
            AlnoLor.FmRequest.Send(657430);
        });

        CoroutineHelper.StartYieldWaitFramesCallback(2, () =>
        {
            int maxTime = LTComm.Singleton<ParkSystemManager>.Instance.GetCarArriveMaxTime();
            // A time of 0 or less counts as nothing pending and hides the badge.
            if (maxTime > 0)
            {
                objAlert.SetActive(true);
                lblCount.text = maxTime.ToString();
            }
            else
            {
                objAlert.SetActive(false);
            }
        });
    }

    private void OnDestroy()
    {
        MarketNotifications.CarDataChange -= updateMsg;

    }
}
