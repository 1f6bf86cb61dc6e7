/*
 * A static event hub for the market scene: each event is paired with a Raise method that invokes
 * it only when at least one handler is attached, so raising an event with no subscribers does
 * nothing. Publishers call the Raise methods and listeners attach with += and detach with -=. The
 * MarketPriseLevel and MarketOfflineRewards components attach in Start and detach in OnDestroy, so
 * destroyed objects are not called. Because every event is static, a handler left attached keeps
 * its target object reachable for as long as the program runs. One raiser, the shelf decoration
 * select, does more than notify: it also points a spring camera effect at the chosen shelf or at
 * the cashier.
 */
using System;
using UnityEngine;

public static class MarketNotifications {

    /// <summary>
    /// Each named handler type in this class is its own delegate type. Where two signatures match,
    /// as with the restock start and end handlers, a delegate instance built for one type cannot be
    /// assigned to the other event without wrapping it.
    /// </summary>
    public delegate void MarketLevelUpHandler(MarketLevel level);

    public static event MarketLevelUpHandler MarketLevelUp;

    /// <summary>
    /// Handlers run synchronously on the caller's thread, in subscription order. An exception
    /// thrown by one handler stops the remaining handlers and reaches the caller of the Raise
    /// method.
    /// </summary>
    public static void RaiseMarketLevelUp(MarketLevel level) {
        if (MarketLevelUp != null) {
            MarketLevelUp(level);
        }
    }

    /// <summary>
    /// Events declared with Action use the built-in generic delegate instead of a named handler
    /// type; subscribing and raising work the same way.
    /// </summary>
    public static event Action<bool> VisitMarketPark;
    public static void RaiseVisitMarketPark(bool friendPark) {
        if (VisitMarketPark != null) {
            VisitMarketPark(friendPark);
        }
    }

    /// <summary>
    /// The park uid is passed as an unsigned 64-bit value, so a subscriber that stores ids as int
    /// or long must cast before comparing.
    /// </summary>
    public static event Action<ulong> ParkDataChange;
    public static void RaiseParkDataChange(ulong uid) {
        if (ParkDataChange != null) {
            ParkDataChange(uid);
        }
    }

    public delegate void MarketPraiseHandler(int value);

    /// <summary>
    /// Raised with the raw praise value. The MarketPriseLevel component listens here and maps the
    /// value to a level itself through MarketConfManager.GetPriseLevel; it does not listen to the
    /// MarketPriseLevel event declared below.
    /// </summary>
    public static event MarketPraiseHandler MarketPraise;

    public static void RaiseMarketPraise(int value) {
        if (MarketPraise != null) {
            MarketPraise(value);
        }
    }

    /// <summary>
    /// Shelf events identify a shelf by its kind and level together, not by object reference.
    /// </summary>
    public delegate void MarketShelveLevelUpHandler(MarketShelfType kind, MarketShelfLevel level);

    public static event MarketShelveLevelUpHandler MarketShelveLevelUp;

    public static void RaiseMarketShelveLevelUp(MarketShelfType kind, MarketShelfLevel level) {
        if (MarketShelveLevelUp != null) {
            MarketShelveLevelUp(kind, level);
        }
    }

    public delegate void MarketShelveRestockStartHandler(MarketShelfType kind, MarketShelfLevel level);

    /// <summary>
    /// The start of a restock is a separate event from both restock-end events below, so a listener
    /// that tracks restocks in progress must subscribe to each one.
    /// </summary>
    public static event MarketShelveRestockStartHandler MarketRestockStart;

    public static void RaiseMarketRestockStart(MarketShelfType kind, MarketShelfLevel level) {
        if (MarketRestockStart != null) {
            MarketRestockStart(kind, level);
        }
    }

    public delegate void MarketPriseLevelHandler(int priseLevel);

    /// <summary>
    /// Carries an already computed praise level, separate from the raw value sent by MarketPraise.
    /// Nothing here keeps the two in step, so a publisher that changes praise must raise every
    /// event its listeners rely on.
    /// </summary>
    public static event MarketPriseLevelHandler MarketPriseLevel;

    public static void RaiseMarketPriseLevel(int priseLevel) {
        if (MarketPriseLevel != null) {
            MarketPriseLevel(priseLevel);
        }
    }

    public delegate void MarketShelveRestockEndHandler(MarketShelfType kind, MarketShelfLevel level);

    /// <summary>
    /// Two restock-end events exist. This one identifies the shelf by kind and level, while
    /// MarketShelfRestockEnd passes the MarketShelf object itself; raising one does not raise the
    /// other.
    /// </summary>
    public static event MarketShelveRestockEndHandler ShelveRestockEnd;

    public static void RaiseShelveRestockEnd(MarketShelfType kind, MarketShelfLevel level) {
        if (ShelveRestockEnd != null) {
            ShelveRestockEnd(kind, level);
        }
    }

    /// <summary>
    /// This event is fed only by the overload below that takes a MarketShelveDecorateConf.
    /// </summary>
    public static event Action<MarketShelveDecorateConf> MarketShelfDecorateSelect;
    /// <summary>
    /// This overload and the one taking MarketDecorateConf further down feed different events, so
    /// the argument's static type decides which listeners run. Listeners are notified first, before
    /// the spring effect, so they see the selection even when no shelf matches or no MarketSpringBg
    /// can be created.
    /// </summary>
    public static void RaiseMarketDecorateSelect(MarketShelveDecorateConf conf) {
        if (MarketShelfDecorateSelect != null) {
            MarketShelfDecorateSelect(conf);
        }
        // Kinds below 6 are matched against shelves by casting each shelf's Kind to int, and every
        // other value targets the cashier. For example, kind 2 walks shelfList, stops at the first
        // shelf whose Kind casts to 2 and springs to it; if no shelf matches, no effect plays.
        // Kind 7 goes straight to the cashier branch.
        if (conf.kind < 6) {
            foreach (MarketShelf shelf in SuperMarket.Instance.shelfList) {
                if ((int)shelf.Kind == conf.kind) {
                    // The spring component is created on demand by adding it to the scene's
                    // MarketDragBg object. If no MarketDragBg exists, nothing is added and the
                    // check below skips the effect.
                    if (MarketSpringBg.instance == null) {
                        MarketDragBg drag = UnityEngine.Object.FindObjectOfType<MarketDragBg>();
                        if (drag != null) {
                            drag.gameObject.AddComponent<MarketSpringBg>();
                        }
                    }

                    // The instance is checked again because the add above may not have produced
                    // one. The arguments are identical to those in the cashier branch, so both
                    // targets animate the same way.
                    if (MarketSpringBg.instance != null) {
                        MarketSpringBg.instance.DoAction(shelf.gameObject, 0.38f, false, null, false, 2.0f, 1.1f);
                    }
                    // Only the first matching shelf is focused, even if several shelves share the
                    // kind.
                    break;
                }
            }
        } else {
            // This branch reads MarketCashier.Instance directly, so a cashier must exist in the
            // scene before a kind of 6 or more is raised.
            GameObject go = MarketCashier.Instance.gameObject;
            if (MarketSpringBg.instance == null) {
                MarketDragBg drag = UnityEngine.Object.FindObjectOfType<MarketDragBg>();
                if (drag != null) {
                    drag.gameObject.AddComponent<MarketSpringBg>();
                }
            }
            if (MarketSpringBg.instance != null) {
                MarketSpringBg.instance.DoAction(go, 0.38f, false, null, false, 2.0f, 1.1f);
            }
        }
    }

    public static event Action SellCar;
    public static void RaiseSellCar() {
        if (SellCar != null) {
            SellCar();
        }
    }

    /// <summary>
    /// A single good is identified by shelf kind, shelf level and good type together, followed by
    /// its new state.
    /// </summary>
    public delegate void MarketShelveGoodStateChangeHandler(MarketShelfType kind, MarketShelfLevel level, MarketGoodType goodkind, MarketGoodState state);

    public static event MarketShelveGoodStateChangeHandler ShelveGoodStateChange;

    public static void RaiseShelveGoodStateChange(MarketShelfType kind, MarketShelfLevel level, MarketGoodType goodkind, 
                                                  MarketGoodState state)
    {
        if (ShelveGoodStateChange != null) {
            ShelveGoodStateChange(kind, level, goodkind, state);
        }
    }

    /// <summary>
    /// Unlock and authorize share a signature but are separate events, so a listener that reacts to
    /// both must subscribe twice.
    /// </summary>
    public delegate void MarketShelveGoodUnLockHandler(MarketShelfType kind, MarketShelfLevel level, MarketGoodType goodkind);

    public static event MarketShelveGoodUnLockHandler ShelveGoodUnlock;

    public static void RaiseShelveGoodUnlock(MarketShelfType kind, MarketShelfLevel level, MarketGoodType goodkind) {
        if (ShelveGoodUnlock != null) {
            ShelveGoodUnlock(kind, level, goodkind);
        }
    }

    public delegate void MarketShelveGoodAuthorizeHandler(MarketShelfType kind, MarketShelfLevel level, MarketGoodType goodkind);

    public static event MarketShelveGoodAuthorizeHandler ShelveGoodAuthorize;

    public static void RaiseShelveGoodAuthorize(MarketShelfType kind, MarketShelfLevel level, MarketGoodType goodkind) {
        if (ShelveGoodAuthorize != null) {
            ShelveGoodAuthorize(kind, level, goodkind);
        }
    }

    public delegate void MarketNPCAtLimitHandler();

    public static event MarketNPCAtLimitHandler NPCAtLimit;

    public static void RaiseNPCAtLimit() {
        if (NPCAtLimit != null) {
            NPCAtLimit();
        }
    }

    public delegate void MarketGoodsselloutHandler();

    public static event MarketGoodsselloutHandler Goodssellout;

    public static void RaiseGoodssellout() {
        if (Goodssellout != null) {
            Goodssellout();
        }
    }

    public delegate void MarketClickNewOperationHandler();

    public static event MarketClickNewOperationHandler ClickNewOperation;

    public static void RaiseClickNewOperation() {
        if (ClickNewOperation != null) {
            ClickNewOperation();
        }
    }

    public delegate void MarketPopularityHandler(int value);

    public static event MarketPopularityHandler MarketPopularityChange;

    public static void RaisePopularityChange(int value) {
        if (MarketPopularityChange != null) {
            MarketPopularityChange(value);
        }
    }

    public delegate void MarketShelfHotSellHandler(bool hotSell);

    public static event MarketShelfHotSellHandler MarketShelfHotSell;

    public static void RaiseMarketShelfHotSell(bool hotSell) {
        if (MarketShelfHotSell != null) {
            MarketShelfHotSell(hotSell);
        }
    }

    public delegate void MarketShelfRestockEndHandler(MarketShelf shelf);

    public static event MarketShelfRestockEndHandler MarketShelfRestockEnd;

    public static void RaiseMarketShelfRestockEnd(MarketShelf shelf) {
        if (MarketShelfRestockEnd != null) {
            MarketShelfRestockEnd(shelf);
        }
    }

    public delegate void MarketTodayIncomeChangeHandler(int value);

    public static event MarketTodayIncomeChangeHandler MarketTodayIncomeChange;

    public static void RaiseMarketTodayIncomeChange(int value) {
        if (MarketTodayIncomeChange != null) {
            MarketTodayIncomeChange(value);
        }
    }

    /// <summary>
    /// The NPC events from here down carry no arguments, so a listener must read any state it needs
    /// from elsewhere. BuyerEnterShop further down is the one NPC event that passes the buyer
    /// object.
    /// </summary>
    public delegate void NpcEnterMarketHandler();

    public static event NpcEnterMarketHandler NpcEnterMarket;

    public static void RaiseNpcEnterMarket() {
        if (NpcEnterMarket != null)
            NpcEnterMarket();
    }

    public delegate void NpcPayMarketHandler();

    public static event NpcPayMarketHandler NpcPayMarket;

    public static void RaiseNpcPayMarket() {
        if (NpcPayMarket != null)
            NpcPayMarket();
    }

    public delegate void NpcLeaveMarketHandler();

    public static event NpcLeaveMarketHandler NpcLeaveMarket;

    public static void RaiseNpcLeaveMarket() {
        if (NpcLeaveMarket != null)
            NpcLeaveMarket();
    }

    public delegate void NpcFewerGoodsHandler();

    public static event NpcFewerGoodsHandler NpcFewerGoods;

    public static void RaiseNpcFewerGoods() {
        if (NpcFewerGoods != null)
            NpcFewerGoods();
    }

    public delegate void NpcExistGoodsHandler();

    public static event NpcExistGoodsHandler NpcExistGoods;

    public static void RaiseNpcExistGoods() {
        if (NpcExistGoods != null)
            NpcExistGoods();
    }

    public delegate void NpcCannotBuyGoodHandler();

    public static event NpcCannotBuyGoodHandler NpcCannotBuyGood;

    public static void RaiseNpcNpcCannotBuyGood() {
        if (NpcCannotBuyGood != null)
            NpcCannotBuyGood();
    }

    /// <summary>
    /// Carries only a show flag; the raiser forwards it unchanged.
    /// </summary>
    public static event Action<bool> MarketProgressEvt;
    public static void RaiseMarketProgressEvt(bool show) {
        if (MarketProgressEvt != null)
            MarketProgressEvt(show);
    }

    /// <summary>
    /// Unlike the shelf overload above, this overload only notifies and starts no camera effect.
    /// </summary>
    public static event Action<MarketDecorateConf> MarketDecorateSelect;

    public static void RaiseMarketDecorateSelect(MarketDecorateConf conf) {
        if (MarketDecorateSelect != null) {
            MarketDecorateSelect(conf);
        }
    }

    public static event Action<bool> DecorateEditorMode;
    public static void RaiseDecorateEditorMode(bool isEditor) {
        if (DecorateEditorMode != null) {
            DecorateEditorMode(isEditor);
        }
    }

    public static event Action<int> EditorMove;
    public static void RaiseEditorMove(int containerID) {
        if (EditorMove != null) {
            EditorMove(containerID);
        }
    }

    /// <summary>
    /// 进行布局，或离开布局模式
    /// </summary>
    public static event Action<bool, DecorateItem> EnterPlacement;
    public static void RaiseEnterPlacement(bool enter, DecorateItem item) {
        if (EnterPlacement != null) {
            EnterPlacement(enter, item);
        }
    }

    /// <summary>
    /// 装修花钱提示
    /// </summary>
    public static event Action<string, int> DecoratePayTips;
    public static void RaiseDecoratePayTips(string item, int count) {
        if (DecoratePayTips != null) {
            DecoratePayTips(item, count);
        }
    }

    /// <summary>
    /// LimitChange and LimitBuyed both pass a LimitType but are separate events; raising one does
    /// not raise the other.
    /// </summary>
    public static event Action<LimitType> LimitChange;
    public static void RaiseLimitChange(LimitType type) {
        if (LimitChange != null) {
            LimitChange(type);
        }
    }

    public static event Action<LimitType> LimitBuyed;
    public static void RaiseLimitBuyed(LimitType type) {
        if (LimitBuyed != null) {
            LimitBuyed(type);
        }
    }

    public static event Action PlayerControl;
    public static void RaisePlayerControl() {
        if (PlayerControl != null) {
            PlayerControl();
        }
    }

    #region 自动服务员
    public static event Action BuyRobot;
    public static void RaiseBuyRobot() {
        if (BuyRobot != null) {
            BuyRobot();
        }
    }

    /// <summary>
    /// MarketOfflineRewards listens to this event and hides its robot purchase entrance when it is
    /// raised.
    /// </summary>
    public static event Action RobotExpire;
    public static void RaiseRobotExpire() {
        if (RobotExpire != null) {
            RobotExpire();
        }
    }

    #endregion

    #region 上架发生变化
    public static event Action<MarketGoodConf> GoodsUpGrade;
    public static void RaiseGoodsUpGrade(MarketGoodConf conf) {
        if (GoodsUpGrade != null) {
            GoodsUpGrade(conf);
        }
    }

    /// <summary>
    /// Shop and house upgrades go to separate events. Each passes the changed data object together
    /// with a JzUpgradeType value.
    /// </summary>
    public static event Action<MarketShopData, JzUpgradeType> MarketShopUpGrade;
    public static void RaiseMarketShopUpGrade(MarketShopData data, JzUpgradeType upgradeType) {
        if (MarketShopUpGrade != null) {
            MarketShopUpGrade(data, upgradeType);
        }
    }

    public static event Action<MarketHouseData, JzUpgradeType> MarketHouseUpGrade;
    public static void RaiseMarketHouseUpGrade(MarketHouseData data, JzUpgradeType upgradeType) {
        if (MarketHouseUpGrade != null) {
            MarketHouseUpGrade(data, upgradeType);
        }
    }

    #endregion


    public static event Action<bool> MarketMask;
    public static void RaiseMarketMask(bool mask) {
        if (MarketMask != null) {
            MarketMask(mask);
        }
    }

    /// <summary>
    /// The buyer object is passed through so a listener can act on that specific NPC.
    /// </summary>
    public static event Action<MarketNpcBuyer> BuyerEnterShop;
    public static void RaiseBuyerEnterShop(MarketNpcBuyer buyer) {
        if (BuyerEnterShop != null) {
            BuyerEnterShop(buyer);
        }
    }
    /// <summary>
    /// Parameterless, so a listener must reload car data itself when this is raised.
    /// </summary>
    public static event Action CarDataChange;
    public static void RaiseCarDataChange() {
        if(CarDataChange != null) {
            CarDataChange();
        }
    }
}
