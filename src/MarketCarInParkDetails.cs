/*
 * Drives the dialog for a parked car, seen either from the player's own park (Self) or from a
 * friend's park that holds one of the player's cars (Friend). SetUp stores the park and owner,
 * then init fills the static labels and chooses the button to show. After a server round trip,
 * init seeds the elapsed seconds and starts the base timer. Update then refreshes remaining time
 * and earnings every frame until the maximum park time is reached. The end and leave actions send
 * a request and show a coin reward.
 */
using UnityEngine;
using AlnoLor;

public class MarketCarInParkDetails : MarketParkTimer
{

    private Park parkData;

    private ParkOwner parkOwner;

    public UISprite icon;
    public UILabel lblName;
    public UILabel lblTimeRemain;
    public UILabel lblEarn;
    public UILabel lblEarnUnit;
    public UILabel lblTimeMax;
    public UILabel lblEarnDesc;

    public GameObject btnEndPark;
    public GameObject btnLeaveCar;

    private int carEarn;
    private int parkEarn;

    public GameObject introduceContainer;

    public GameObject[] btnLeaveBg;

    // for hud tween.
    private bool marketHudReset = true;

    private void Update()
    {
        updateMsg();
    }
    // Use this for initialization
    void Start()
    {
        // Only own-park dialogs disperse the HUD here, and OnClose resets it under the same owner
        // check.
        if (parkOwner == ParkOwner.Self)
        {
            MarketHudTween.RaiseTween(HUDTweenType.disperse);
        }
    }

    public void SetUp(Park park, ParkOwner owner)
    {
        if (park != null)
        {
            this.parkData = park;
            this.parkOwner = owner;

            init();
        }
    }
    private void init()
    {
        CarConf carConf = MarketConfManager.instance.GetCarConf(parkData.carId, parkData.car.level);
        icon.SetSprite(carConf.image);
        lblName.text = carConf.name;
        lblEarnUnit.text = carConf.earn.amount.ToString();
        lblTimeMax.text = SVTime.SecondsAsFormattedStringNew(carConf.maxParkTime,GameCenter.Instance.GameLanguage);

        if (parkOwner == ParkOwner.Self)
        {
            btnEndPark.SetActive(false);
            btnLeaveCar.SetActive(true);
            lblEarnDesc.text = LanguageConfManager.Instance.GetLanguageStrByKey("ParkEarnDesc");
        }
        else
        {
            btnEndPark.SetActive(true);
            btnLeaveCar.SetActive(false);
            lblEarnDesc.text = LanguageConfManager.Instance.GetLanguageStrByKey("CarEarnDesc");
        }

        // Elapsed time is computed in the response as server time minus park start, e.g. start
        // 1000 and now 1600 give 600 seconds.
        FmRequest.SendWithReconnect(657430u, 751, (i) => {
            parkTimes = (int)(SVTime.ServerTimeUnix()-parkData.car.parkTimeStart);
            ParkTimer(parkData.car.parkTimeMax);
        }, null, string.Empty);
    }
    private void updateMsg()
    {
        if (isUpdate)
        {
            // With parkTimeMax 3600 and 600 seconds elapsed, 3000 seconds remain.
            int remain = parkData.car.parkTimeMax - parkTimes;
            if (remain > 0)
            {
                lblTimeRemain.text = SVTime.SecondsAsFormattedNormal(remain);
                if (parkOwner == ParkOwner.Friend)
                {
                    carEarn = parkData.car.GetCarEarn(parkTimes);
                    lblEarn.text = carEarn.ToString();
                }
                else
                {
                    parkEarn = parkData.GetParkEarn(parkTimes);
                    lblEarn.text = parkEarn.ToString();
                    // The index 1 background shows while parking is still running, and index 0
                    // once the time is up.
                    btnLeaveBg[0].SetActive(false);
                    btnLeaveBg[1].SetActive(true);
                }
            }
            else
            {
                // Past the end, earnings are computed at parkTimeMax so they stop growing, and
                // clearing isUpdate makes this branch run only once.
                lblTimeRemain.text = SVTime.SecondsAsFormattedNormal(0);
                if (parkOwner == ParkOwner.Friend)
                {
                    carEarn = parkData.car.GetCarEarn(parkData.car.parkTimeMax);
                    lblEarn.text = carEarn.ToString();
                }
                else
                {
                    parkEarn = parkData.GetParkEarn(parkData.car.parkTimeMax);
                    lblEarn.text = parkEarn.ToString();
                    btnLeaveBg[0].SetActive(true);
                    btnLeaveBg[1].SetActive(false);
                }
                isUpdate = false;
            }
        }
    }
    private void OnEndPark()
    {
        FmRequest.SendWithReconnect(657748u, 657748, (p) =>
        {
            // The reward shown is the car earning plus the park bonus, e.g. 100 earned with
            // earnAdd 0.2 gives 120. The request itself carries carEarn times rate.
            int carEarnAI = (int)(carEarn * (1 + parkData.parkConf.earnAdd));

            if (carEarnAI > 0)
            {
                marketHudReset = false;
                MarketRewardsManager.Instance.ShowRewards("coin", carEarnAI);
            }
        }, null, "lilii",
                    ParkSystemManager.Instance.FriendUid, parkData.carId, parkData.car.buyTime, parkData.id, (int)(carEarn * parkData.rate));
        // Runs right after the request is sent, without waiting for its response.
        OnClose();
    }
    private void OnLeaveCar()
    {
        // The car can be removed only once the full park time has elapsed; otherwise a toast is
        // shown.
        if (parkTimes >= parkData.car.parkTimeMax)
        {
            // Divides parkEarn by rate and then applies the bonus, e.g. parkEarn 50 with rate 0.5
            // gives 100, and earnAdd 0.2 turns that into 120 sent to the server. The reward shown
            // stays 50.
            int originParkEarn = (int)(parkEarn / parkData.rate);
            int parkEarnAI = (int)(originParkEarn * (1 + parkData.parkConf.earnAdd));

            FmRequest.SendWithReconnect(657751u, 657751, (p) =>
            {
                if (parkEarn > 0)
                {
                    marketHudReset = false;
                    OnClose();
                    MarketRewardsManager.Instance.ShowRewards("coin", parkEarn, true);
                }
            }, null, "lilii", parkData.carUid, parkData.carId, parkData.car.buyTime, parkData.id, (int)parkEarnAI);
        }
        else
        {
            MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("CarLeaveLimit"));
        }
    }

    /// <summary>
    /// Spawns a doober for item and amount at loc, then sets its pause time, sizing, HUD flag, fly
    /// target and language.
    /// </summary>
    private void DooberReward(Vector3 loc, string item, int amount, int doorAmount = 1, int index = 0)
    {
        GameObject doob = SVUIManager.Instance.CreateMyDoober(item, amount, loc, 0, doorAmount: doorAmount, index: index, isFluts: true);
        MyDoober pooler = doob.GetComponent<MyDoober>();
        pooler.transform.position = loc;
        pooler.pauseTime = 1.0f;
        pooler.enableDooberSize = true;
        pooler.inMarketHud = true;
        pooler.flyPos = new Vector3(0.6f, -0.1f, -1f);
        pooler.sysLanguage = GameCenter.Instance.GameLanguage;
    }

    private void OnIntroduce()
    {
        // Opens the car's introduction to the right of the container, but only when a config
        // exists for its id and level.
        CarConf carConf = MarketConfManager.instance.GetCarConf(parkData.car.id, parkData.car.level);
        if (carConf!=null)
        {
            MarketUIManager.Instance.OpenCarnIntroduceDialog(carConf, introduceContainer, TweenDir.right);
        }
    }

    private void OnClose()
    {

        if (marketHudReset && parkOwner == ParkOwner.Self)
        {
            MarketHudTween.RaiseReset(HUDTweenType.disperse);
        }
        SVUIManager.Instance.CloseDialog(base.gameObject);
    }
}
