/*
 * Renders one car card in the cars panel: either an unowned store car, shown locked with its
 * price, or an owned storage car, shown as idle or parked. For a parked car the card seeds the
 * elapsed seconds from server time and starts the base timer. Update then refreshes income and
 * remaining time each frame until time runs out, when the view-park button is swapped for
 * end-park. Buying and selling go through a two-button confirm dialog whose OK path sends a server
 * request. Park, view and end-park close the parent panel, visit another player or collect
 * earnings.
 */
using System;
using UnityEngine;
using AlnoLor;

public class MarketCarItem : MarketParkTimer
{
    private CarConf carConf;
    private Car carData;
    private MarketCarsPanel parent;

    public UILabel lblName;
    public UISprite icon;

    public GameObject CarLock;
    public UILabel lblSellPrice;
    public UISprite iconSell;

    public GameObject CarIdel;
    public UILabel lblIncomeDesc;
    public UISprite iconIncomeDesc;

    public GameObject CarPark;
    public UILabel lblIncomeCurrent;
    public UISprite iconIncomeCurrent;
    public UILabel lblTimeRemain;

    public GameObject introduceContent;
    public GameObject introduceContainer;


    public GameObject btnViewPark;
    public GameObject btnEndPark;

    private CarsOrigin origin = CarsOrigin.Store;


    private void Update()
    {
        updateParkMsg();
    }

    /// <summary>
    /// data must match the origin, a CarConf for Store and a Car for Storage, because it is cast
    /// with as. Other origins store nothing but still call updateMsg.
    /// </summary>
    public void SetUp<T>(MarketCarsPanel parent, CarsOrigin carOrigin, T data)
    {
        this.parent = parent;
        this.origin = carOrigin;
        if (carOrigin == CarsOrigin.Store)
        {
            carConf = data as CarConf;
        }
        else if (carOrigin == CarsOrigin.Storage)
        {
            carData = data as Car;
        }
        updateMsg();
    }
    
    private void updateMsg()
    {
        switch (origin)
        {
            case CarsOrigin.Store:
                {
                    CarLock.SetActive(true);
                    CarIdel.SetActive(false);
                    CarPark.SetActive(false);

                    icon.SetSprite(carConf.image);
                    lblSellPrice.text = carConf.upgradeCurrency.amount.ToString();
                    iconSell.SetSprite(carConf.upgradeCurrency.Icon);
                    lblName.text = carConf.name;
                    introduceContent.SetActive(true);
                }
                break;
            case CarsOrigin.Storage:
                {
                    CarConf conf = MarketConfManager.instance.GetCarConf(carData.id, carData.level);
                    icon.SetSprite(conf.image);
                    lblName.text = conf.name;

                    introduceContent.SetActive(false);

                    // isUse separates idle storage cars, which show their per-minute earning, from
                    // parked ones, which start the countdown.
                    if (!carData.isUse)
                    {
                        CarLock.SetActive(false);
                        CarIdel.SetActive(true);
                        CarPark.SetActive(false);

                        lblIncomeDesc.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("EarnMin"), carData.preEarn);
                        iconIncomeDesc.SetSprite(conf.earn.Icon);
                    }
                    else
                    {
                        CarLock.SetActive(false);
                        CarIdel.SetActive(false);
                        CarPark.SetActive(true);

                        lblIncomeCurrent.text = conf.earn.amount.ToString();
                        iconIncomeCurrent.SetSprite(conf.earn.Icon);
                        // Elapsed seconds since parking, e.g. parkTimeStart 1000 and server time
                        // 1600 give a parkTimes of 600.
                        parkTimes = (int)(SVTime.ServerTimeUnix() - carData.parkTimeStart);
                        ParkTimer(carData.parkTimeMax);
                    }
                }
                break;
            default:
                break;
        }
    }


    private void OnBuyCar()
    {
        // Refuses to buy when storage already holds CarCountLimit cars or more.
        if (ParkSystemManager.Instance.GetStorageCarsNum() >= ParkSystemManager.Instance.CarCountLimit)
        {
            MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("CarMaxNum"));
            return;
        }
        SVGenericMultifunctionDialog sVGenericDialog = null;
        sVGenericDialog = SVGenericMultifunctionDialog.Open(string.Empty,
            LanguageConfManager.Instance.GetLanguageStrByKey("BuyCarConfirm"), 
            new string[2]
            {
                LanguageConfManager.Instance.GetLanguageStrByKey("XCancel"),
                LanguageConfManager.Instance.GetLanguageStrByKey("OK"),
            });

        // The OK handler checks currency when the button is pressed. Only a successful server
        // response closes the dialog, records the spend and deducts the currency locally.
        Action action = new Action(() =>
        {
            if (InventoryHelper.Currency.GetCount(carConf.upgradeCurrency.key) >= carConf.upgradeCurrency.amount)
            {
                FmRequest.SendWithReconnect(657749u, 657749, (p) =>
                {
                    SVUIManager.Instance.CloseDialog(sVGenericDialog.gameObject);
                    // The spend is tallied by whether the currency key contains coin or key, and
                    // any other key is deducted without a tally.
                    if (carConf.upgradeCurrency.key.Contains("coin"))
                    {
                        SuperMarketMgr.Instance.carChargeCoin += carConf.upgradeCurrency.amount;
                    }
                    else if (carConf.upgradeCurrency.key.Contains("key"))
                    {
                        SuperMarketMgr.Instance.carChargeKey += carConf.upgradeCurrency.amount;
                    }
                    InventoryHelper.Currency.Remove(carConf.upgradeCurrency.key, carConf.upgradeCurrency.amount, "BuyCar");
                    MarketTools.ShowMarketToaster(string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("BuyCarTips"), carConf.name));
                }, null, "i", carConf.id);
            }
            else
            {
                // With too little currency, the need-more-currency notification is raised and the
                // confirm dialog stays open.
                SVEngineNotifications.RaiseNeedMorePremiumCurrency(string.Empty, string.Empty, carConf.upgradeCurrency.amount, null, false, carConf.upgradeCurrency.key);
            }
        });
        Action action2 = new Action(() =>
        {
            SVUIManager.Instance.CloseDialog(sVGenericDialog.gameObject);
        });
        // Auto-dismiss is off, so each button callback decides when the dialog closes.
        sVGenericDialog.DismissOnAnyButton = false;
        sVGenericDialog.DismissOnFocusOutside = false;
        // Callback order matches the button labels, index 0 cancel and index 1 OK, and tapping
        // outside runs cancel too.
        sVGenericDialog.SetButtonCallbacks(new Action[]
        {
            action2,
            action
        });
        if (action2 != null)
        {
            sVGenericDialog.SetOutOfBoundsCallback(action2);
        }
    }
    private void OnSellCar()
    {
        // The sell price is based on the store entry with the same id, and without one the sale
        // silently does nothing.
        CarConf carInStore = MarketConfManager.instance.marketCarsStore.Find((CarConf v) =>
        {
            return v.id == carData.id;
        });
        if (carInStore == null)
        {
            return;
        }

        // Pays back a tenth of the purchase amount, truncated, e.g. 250 gives 25 and 5 gives 0.
        int priceCount = (int)(carInStore.upgradeCurrency.amount * 0.1f);
        string priceType = LanguageConfManager.Instance.GetLanguageStrByKey(carInStore.upgradeCurrency.key);
        SVGenericMultifunctionDialog sVGenericDialog = null;
        sVGenericDialog = SVGenericMultifunctionDialog.Open(string.Empty,
            string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("SellCarConfirm"), priceCount, priceType),
            new string[2]
            {
                LanguageConfManager.Instance.GetLanguageStrByKey("XCancel"),
                LanguageConfManager.Instance.GetLanguageStrByKey("OK"),
            });

        Action action = new Action(() =>
        {
            // Sends the car id and purchase time. On response the dialog closes, the refund is
            // shown and RaiseSellCar fires.
            FmRequest.SendWithReconnect(657750u, 657750, (p) =>
            {
                SVUIManager.Instance.CloseDialog(sVGenericDialog.gameObject);
                MarketRewardsManager.Instance.ShowRewards(carInStore.upgradeCurrency.key,priceCount);
                MarketTools.ShowMarketToaster(string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("SellCarTips"), carInStore.name));
                MarketNotifications.RaiseSellCar();
            }, null, "il", carData.id, carData.buyTime);
        });
        Action action2 = new Action(() =>
        {
            SVUIManager.Instance.CloseDialog(sVGenericDialog.gameObject);
        });
        sVGenericDialog.DismissOnAnyButton = false;
        sVGenericDialog.DismissOnFocusOutside = false;
        sVGenericDialog.SetButtonCallbacks(new Action[]
        {
            action2,
            action
        });
        if (action2 != null)
        {
            sVGenericDialog.SetOutOfBoundsCallback(action2);
        }
    }
    private void OnPark()
    {
        parent.tweenRest = false;
        parent.Close();
        if (MarketHud.Instance != null)
        {
            MarketHud.Instance.OpendFriendDialog();
        }
    }

    private void OnViewPark()
    {
        // Visits the player whose id is carData.uid, focused on parks, and the panel closes only
        // once the visit callback runs.
        MarketVisitOthersManager.Instance.Visit((ulong)carData.uid, VisitFocusArea.Parks, () =>
        {
            parent.tweenRest = false;
            parent.Close();
        });
    }
    private void OnEndPark()
    {
        // Earnings are taken at the full park time. With a park config, the shown reward adds
        // earnAdd and the value sent uses earnRate, e.g. 200 with earnAdd 0.1 and earnRate 0.05
        // gives 220 shown and 10 sent. Without a config both stay 0.
        int _earn = carData.GetCarEarn(carData.parkTimeMax);
        int _earn_buff = 0;
        int _earn_add = 0;

        ParkConf conf = MarketConfManager.instance.GetParkConf(carData.parkId,carData.parkLevel);
        if (conf!=null)
        {
            _earn_buff = (int)(_earn * (1 + conf.earnAdd));
            _earn_add = (int)(_earn * conf.earnRate);
        }

       FmRequest.SendWithReconnect(657748u, 657748, (p) =>
        {
            if (_earn_buff > 0)
            {
                MarketRewardsManager.Instance.ShowRewards("coin", _earn_buff);
            }
            // Refreshes the storage list after the reward, if the cars panel is open.
            if (MarketCarsPanel.Instance!=null)
            {
                MarketCarsPanel.Instance.updateStorageCarsMsg();
            }
       },null,"lilii",
            (ulong)carData.uid,carData.id, carData.buyTime, carData.parkId, _earn_add);
    }

    private void updateParkMsg()
    {
        if (isUpdate)
        {
            // Once remain reaches 0, income is fixed at parkTimeMax, end-park replaces view-park
            // and clearing isUpdate stops further updates.
            int remain = carData.parkTimeMax - parkTimes;
            if (remain > 0)
            {
                lblIncomeCurrent.text = carData.GetCarEarn(parkTimes).ToString();
                lblTimeRemain.text = SVTime.SecondsAsFormattedNormal(remain);
                btnViewPark.SetActive(true);
                btnEndPark.SetActive(false);
            }
            else
            {
                lblIncomeCurrent.text = carData.GetCarEarn(carData.parkTimeMax).ToString();
                lblTimeRemain.text = SVTime.SecondsAsFormattedNormal(0);
                btnViewPark.SetActive(false);
                btnEndPark.SetActive(true);
                isUpdate = false;
            }
        }
    }  

    private void OnIntroduce()
    {
        if (origin == CarsOrigin.Store)
        {
            // Store cars introduce their level 1 config, while storage cars use their own level
            // and skip when no config exists.
            CarConf carConf = MarketConfManager.instance.GetCarConf(this.carConf.id, 1);
            MarketUIManager.Instance.OpenCarnIntroduceDialog(carConf, introduceContainer, TweenDir.left);
        }
        else
        {
            CarConf carConf = MarketConfManager.instance.GetCarConf(this.carData.id, carData.level);
            if (carConf != null)
            {
                MarketUIManager.Instance.OpenCarnIntroduceDialog(carConf, introduceContainer, TweenDir.left);
            }
        }
    }
}
