/*
 * Drives one shopper NPC in the market: it picks what to buy, spawns its avatar, runs a state
 * machine, and handles tap-to-collect reward bubbles and shop payments. StartProcedure is called
 * from Start or PopOutPool. It rolls gender and speed, and LoadNpcBuyer instantiates the avatar
 * through LoadComplete. ModelInitEnd then either chooses a fresh target through ChooseIntentBuy or
 * rebuilds a saved state through Restore. After that, FixedUpdate hands the buyer to
 * cur_State.Process each physics step, while Update ages the speech bubble, toggles the shadow and
 * pays star-NPC bonuses. CreateClickBubble stores a weighted reward index in BubbleRewardIndex,
 * OnBubbleClicked pays it, and the static lastWelfareTim throttles the welfare option across all
 * buyers.
 */
using Holoville.HOTween;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each IBuyerState receives this instance in Enter and Process, so the public fields below are the
/// state shared between the buyer and whichever state object is current.
/// </summary>
public class MarketNpcBuyer : MonoBehaviour, ICharacter
{
    /// <summary>
    /// This field hides the inherited UnityEngine.Object.name inside this type, which is why scene
    /// names below are set through gameObject.name instead.
    /// </summary>
    public string name = string.Empty;

    /// <summary>
    /// Either 0 or 1, set by a 50/50 roll in StartProcedure; it is cast to
    /// PlayerSuitClothHelper.Gender for the suit and passed to GetRolePrefabByGender to pick the
    /// model.
    /// </summary>
    public int gender { get; set; }
    public bool isNPC = true;

    public List<ICommodity> allGoods;
    /// <summary>
    /// True for a buyer in the player's own market. False switches spawning to CurMarket's point
    /// lists, uses the "others" counters and "Buyer_Others_" names, and makes ChooseIntentBuy
    /// target treasure goods.
    /// </summary>
    public bool InMarket_Self = true;

    public ulong joyId;

    /// <summary>
    /// Overwritten on every start: StartProcedure and PopOutPool set 78, or 312 in Burst mode for
    /// the own market, and LoadNpcBuyer sets 273 for a shop-guide buyer during FTUE.
    /// </summary>
    public float speed = 20f;
    /// <summary>
    /// Stays 1 for both genders and is multiplied by 4 in Burst mode, matching the fourfold speed
    /// jump from 78 to 312.
    /// </summary>
    public float animSpeed = 1f;

    /// <summary>
    /// Goods config chosen in ChooseIntentBuy; ShowBubble replaces "XXX" in config text with its
    /// localized name.
    /// </summary>
    public MarketGoodConf targetBuy;

    public static int npcBuyerNumber = 0;

    /// <summary>
    /// Reward ids per bubble reward index; indices 0–3 are paid through the matching actions. Index
    /// 4 (video) and 5 (gift package) are handled by their own switch cases, and index 6 (welfare)
    /// needs no entry here.
    /// </summary>
    public string[] itemDoober = { "coin", "market_prise", "market_energy", "key","video","package" };
    /// <summary>
    /// Amounts paid for reward indices 0–3 in OnBubbleClicked; ShopPay uses its payAmount argument
    /// instead.
    /// </summary>
    public int[] countDoober = { 10, 2, 1, 1 };
    /// <summary>
    /// Weights for GetOneRandomItemByWeight, one per reward index 0–6. Start caches slot 4 and slot
    /// 6, and CreateClickBubble rewrites the last slot on every roll to switch welfare on or off.
    /// The array belongs to each instance, so these rewrites affect only this buyer's weights.
    /// </summary>
    public int[] itemDooberRate = { 1, 1, 1, 1,1,1,1 };

    /// <summary>
    /// Sprite override per reward index. Empty entries make CreateClickBubble fall back to the
    /// inventory icon of the matching itemDoober id.
    /// </summary>
    public string[] itemIcon = { string.Empty, string.Empty, string.Empty, string.Empty,"expand","gift" };
    /// <summary>
    /// The three items, with the amounts on the next line, shown as floating rewards together for
    /// reward index 5.
    /// </summary>
    public string[] giftPackageItem = { "coin", "market_prise", "market_energy" };
    public int[] giftPackageItemCount = { 100, 1, 1 };

    public SuperMarket CurMarket;
    public Transform Tran;
    public Animation Anim;
    public GameObject VisableNode;
    public Transform AvatarParent;

    public MarketNpcBubble Bubble;
    public GameObject ClickBubble;

    public GameObject AnimAvatar;

    public IBuyerState pre_State;
    /// <summary>
    /// The state ticked by FixedUpdate; null means the buyer is idle. Start only begins a new
    /// procedure while it is null.
    /// </summary>
    public IBuyerState cur_State;

    public string suitStr;

    [HideInInspector]
    public MarketWaypoint BornPoint;

    public MarketPathWaypoint prePoint;
    /// <summary>
    /// ChooseIntentBuy only picks a spawn point while this is null. That is why EndProcedure clears
    /// it, and why the point PopOutPool sets here survives into the new procedure.
    /// </summary>
    public MarketPathWaypoint currentPoint;
    /// <summary>
    /// Set from targetShelf.wayPoint at the end of ChooseIntentBuy; Update only updates the shadow
    /// while both this and currentPoint are set.
    /// </summary>
    public MarketPathWaypoint targetPoint;
    public MarketPathWaypoint orientPoint;
    public MarketShelf targetShelf;
    public GameObject shadow;
    /// <summary>
    /// hasPay is reset by ChooseIntentBuy and EndProcedure; Restore reads it to resume a queued
    /// buyer either in the pay queue or already past payment.
    /// </summary>
    public bool buySuccess;
    public bool hasPay;
    public bool payQueue;

    [HideInInspector]
    public float bubbleShowTick;

    /// <summary>
    /// Together with MarketStarNpcManager.isStarNpcInMarket, this gates the periodic bonus in
    /// UpdateStarAddition.
    /// </summary>
    public bool isNpcInMarket = false;

    /// <summary>
    /// wallet is the template object; walletCom is the live instance, taken from SuperMarket's pool
    /// or created under the cashier by OpenWallet.
    /// </summary>
    public MarketNpcWallet wallet;
    public MarketNpcWallet walletCom;
    public Action buyerComlete;

    string npcBuyerPrefab;
    /// <summary>
    /// Resource name under "prefabs/characters/" that LoadNpcBuyer loads. When startState is not
    /// Null, LoadNpcBuyer does not choose a gender prefab, so whatever was assigned through
    /// RoleBuyerPrefab is loaded.
    /// </summary>
    string roleBuyerPrefab = null;

    public string RoleBuyerPrefab
    {
        get
        {
            return roleBuyerPrefab;
        }
        set
        {
            roleBuyerPrefab = value;
        }
    }

    public List<AnimationClip> listClips;

    [HideInInspector]
    public bool BuyerUnrestock = false;

    /// <summary>
    /// BuyState.Null marks a new buyer, and ModelInitEnd routes it to ChooseIntentBuy. Any other
    /// value makes it call Restore into the matching state. EndProcedure resets it to Null.
    /// </summary>
    public BuyState startState;
    //店员引导路线 买化妆池相关
    public MarketShopControl targetShop;
    /// <summary>
    /// While QST_FTUE_SuperMarket_Shops is incomplete, an own-market buyer with this flag starts at
    /// TransferBreakfast and walks to the breakfast shop instead of a shelf.
    /// </summary>
    public bool ShopGuideBuyer = false;

    /// <summary>
    /// Makes ChooseIntentBuy spawn the buyer at SuperMarket's house-only born point, and gives it
    /// the guide prefab during FTUE.
    /// </summary>
    public bool HouseGuideBuyer = false;

    /// <summary>
    /// Reward index 0–6 chosen in CreateClickBubble and consumed when the bubble is tapped.
    /// </summary>
    private int BubbleRewardIndex;

    public UISprite ClickBubbldIcon;

    void OnEnable()
    {
    }

    public virtual void Awake()
    {
    }

    /// <summary>
    /// videoRate and welfareRate hold the configured weights read in Start, before
    /// CreateClickBubble overwrites the last slot; welfareRate is what puts welfare back once its
    /// cooldown ends.
    /// </summary>
    int videoRate;
    int welfareRate;
    public virtual void Start()
    {
        videoRate = itemDooberRate[4];
        welfareRate = itemDooberRate[6];

        // Unsubscribed in OnDestroy; without that, the static event would keep calling into
        // destroyed buyers.
        MarketNotifications.DecorateEditorMode += DecorateEditorModeCallback;


        // Starting at a full interval means the first star bonus comes one interval after
        // spawning, not on the first frame.
        delta = interval;

        // Without a SuperMarket there is nowhere to walk, so the buyer removes itself and gives
        // back its slot in the own-market count.
        if (SuperMarket.Instance == null)
        {
            Destroy(gameObject);
            MarketTools.NpcBuyerNumber_SelfMarket--;
        }
        else
        {
            // A buyer whose cur_State was already assigned before Start is not restarted here.
            if (cur_State == null)
            {
                StartProcedure();
            }
        }


    }

    /// <summary>
    /// Hides every child renderer, sprite and label while the market is in decorate mode, and turns
    /// them back on when decorate mode ends.
    /// </summary>
    void DecorateEditorModeCallback(bool isDecorate)
    {
        Renderer[] renderers = transform.GetComponentsInChildren<Renderer>();
        UISprite[] sprites = transform.GetComponentsInChildren<UISprite>();
        UILabel[] labels = transform.GetComponentsInChildren<UILabel>();

        foreach (Renderer r in renderers)
        {
            r.enabled = !isDecorate;
        }

        foreach (UISprite u in sprites)
        {
            u.enabled = !isDecorate;
        }

        foreach (UILabel u in labels)
        {
            u.enabled = !isDecorate;
        }

        // Disabling the tap collider keeps the hidden bubble from being tapped during decorating;
        // PopOutPool turns it back on if it was left off.
        ClickBubble.GetComponent<BoxCollider>().enabled = !isDecorate;
    }

    /// <summary>
    /// odds is a percent chance: Random.Range(0, 100) gives 0–99 and the bubble shows only when the
    /// roll is below odds, so 40 shows in 40 of 100 rolls, 0 never and 100 always. Config text
    /// holds one variant per language separated by '|': field 0 Simplified Chinese, 1 Traditional,
    /// 3 Japanese, 4 Korean, and field 2 as the default.
    /// </summary>
    public virtual void ShowBubble(NpcBubbleType npcType, NpcBubbleKey key, bool showText, string spriteName, bool showIcon, int odds = 40, float bubbleExitsTime = 3, string xxxContent = "")
    {
        // A pending or visible tap bubble takes priority, so speech bubbles are suppressed until
        // it is tapped or hidden.
        if (isOnClickBubble)
        {//点击泡泡状态,不显示对话泡泡
            return;
        }

        int num = UnityEngine.Random.Range(0, 100);//随机出现进来泡泡
        if (num >= odds)
        {
            return;
        }

        // Update counts this down and hides the bubble after bubbleExitsTime seconds.
        bubbleShowTick = bubbleExitsTime;
        Bubble.gameObject.SetActive(true);

        string content = MarketConfManager.instance.GetBubbleContent(npcType, key);

        // With no xxxContent, "XXX" is replaced by the target goods name when there is a target;
        // otherwise by xxxContent itself.
        if (string.IsNullOrEmpty(xxxContent))
        {
            if (GameCenter.Instance.GameLanguage == SystemLanguage.ChineseSimplified)
            {
                content = content.Split('|')[0];

                if (targetBuy != null)
                {
                    content = content.Replace("XXX", targetBuy.NameForCureentLanguage());
                }
            }
            else
            {
                // A language variant is used only if the string has enough fields. For example,
                // "A|B|C|D" under Korean has 4 fields, which is not more than 4, so it falls
                // through to field 2, "C".
                if (GameCenter.Instance.GameLanguage == SystemLanguage.Japanese && content.Split('|').Length > 3)
                {
                    content = content.Split('|')[3];
                }
                else if (GameCenter.Instance.GameLanguage == SystemLanguage.Korean && content.Split('|').Length > 4)
                {
                    content = content.Split('|')[4];
                }
                else if (GameCenter.Instance.GameLanguage == SystemLanguage.ChineseTraditional && content.Split('|').Length > 1)
                {
                    content = content.Split('|')[1];
                }
                else
                {
                    // Config strings are expected to carry at least three fields, since this
                    // default reads field 2 unconditionally.
                    content = content.Split('|')[2];
                }


                if (targetBuy != null)
                {
                    content = content.Replace("XXX", targetBuy.NameForCureentLanguage());
                }
            }
        }
        else
        {
            // Same field layout as above; the checks test different languages, so their order does
            // not change which field is chosen.
            if (GameCenter.Instance.GameLanguage == SystemLanguage.ChineseSimplified)
            {
                content = content.Split('|')[0];
            }
            else if (GameCenter.Instance.GameLanguage == SystemLanguage.ChineseTraditional && content.Split('|').Length > 1)
            {
                content = content.Split('|')[1];
            }
            else if (GameCenter.Instance.GameLanguage == SystemLanguage.Japanese && content.Split('|').Length > 3)
            {
                content = content.Split('|')[3];
            }
            else if (GameCenter.Instance.GameLanguage == SystemLanguage.Korean && content.Split('|').Length > 4)
            {
                content = content.Split('|')[4];
            }
            else
            {
                content = content.Split('|')[2];
            }

            content = content.Replace("XXX", xxxContent);
        }



        Bubble.ShowTip(content, showText);
        Bubble.ShowIcon(spriteName, showIcon);
        // Pops the bubble in, tweening toward its current local scale.
        MarketTools.TweenIn(Bubble.gameObject, Bubble.transform.localScale);
    }

    /// <summary>
    /// True from the moment a tap bubble is scheduled until it is tapped or hidden, so the delay
    /// window already blocks speech bubbles.
    /// </summary>
    public bool isOnClickBubble
    {
        get; private set;
    }

    /// <summary>
    /// Shows a tap bubble with the configured percent chance, and only in the player's own market.
    /// </summary>
    public virtual void TryShowClickBubble()
    {
        if (UnityEngine.Random.Range(0, 100) < GlobalConfigSingleton.config.npcBubbleShowRate && InMarket_Self)
        {
            isOnClickBubble = true;
            StartCoroutine(WaitShowBubble());
        }
    }

    /// <summary>
    /// Unlike TryShowClickBubble this always sets the flag. The coroutine is only started on an
    /// active object, because Unity cannot start coroutines on inactive ones.
    /// </summary>
    public void ShowClickBubble()
    {
        isOnClickBubble = true;

        if (this.gameObject.activeSelf)
        {
            StartCoroutine(WaitShowBubble());
        }
    }

    /// <summary>
    /// Waits a random float number of seconds in the configured min–max range before building the
    /// bubble.
    /// </summary>
    IEnumerator WaitShowBubble()
    {
        //一个随机的时间范围
        yield return new WaitForSeconds(UnityEngine.Random.Range(GlobalConfigSingleton.config.npcBubbleShowDelay.min, GlobalConfigSingleton.config.npcBubbleShowDelay.max));
        // CreateClickBubble checks the flag again, so a bubble hidden during the wait is not
        // created.
        CreateClickBubble();
    }

    void CreateClickBubble()
    {

        if (isOnClickBubble)
        {
            // A result of zero or less turns the welfare weight off for this roll.
            if (WelfareGiftManager.Instance.isShowGiftOnNpc() <= 0)
            {//已买 || 已删
                itemDooberRate[itemDooberRate.Length - 1] = 0;
            }
            else
            {
                // -1 means no buyer has reached this point yet. It records the time as the
                // cooldown start and leaves the last weight as it is for this roll.
                if (lastWelfareTim == -1)
                {
                    lastWelfareTim = Time.time;
                }
                else if (lastWelfareTim == -2f)//刚领取过福利 关闭
                {
                    itemDooberRate[itemDooberRate.Length - 1] = 0;
                }
                else if (Time.time > (lastWelfareTim + (WelfareGiftManager.Instance.isShowGiftOnNpc() > 1 ? 5 * 60 : 3 * 60)))
                {
                    itemDooberRate[itemDooberRate.Length - 1] = welfareRate;
                }
                else
                {
                    itemDooberRate[itemDooberRate.Length - 1] = 0;
                }
            }
            BubbleRewardIndex = GetOneRandomItemByWeight(itemDooberRate);

            // Picking welfare restarts the shared cooldown at the moment of the roll, before the
            // player taps.
            if (BubbleRewardIndex == 6)
            {
                lastWelfareTim = Time.time;
            }

            // The reward index is already stored, so a buyer without a bubble object simply shows
            // nothing.
            if (ClickBubble == null)
            {
                return;
            }

            ClickBubble.SetActive(true);
            UIForwardEvents forward = ClickBubble.GetComponent<UIForwardEvents>();
            if (forward != null)
            {
                // Forwarding the bubble's UI events to the drag background lets presses and drags
                // over the bubble still reach the market view.
                forward.target = MarketDragBg.instance.gameObject;
            }

            if (ClickBubbldIcon != null)
            {
                // Indices with an empty itemIcon entry use the inventory icon of their item id;
                // the atlas is looked up from the sprite name so both always match.
                string spriteName = itemIcon[BubbleRewardIndex];
                if (string.IsNullOrEmpty(spriteName))
                    spriteName = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>(itemDoober[BubbleRewardIndex]).icon;
                ClickBubbldIcon.atlas = SVUIManager.Instance.GetAtlasForSpriteName(spriteName);
                ClickBubbldIcon.spriteName = spriteName;
            }

        }

    }

    /// <summary>
    /// a b c 3个值的权重，1:2:3 = 随机出 a b c 概率  加起来即为100%
    /// </summary>
    /// <param name="items"></param>
    /// <returns></returns>
    public static int GetOneRandomItemByWeight(int[] items)
    {
        //计算总权重
        float total = 0;
        // Weights are summed as floats. With the defaults, seven weights of 1, the total is 7.
        foreach (var item in items)
        {
            total += item;
        }

        //计算点的权重数
        float rand = UnityEngine.Random.Range(0, total);
        // Walks the running total until the roll falls inside a slot. For weights {1,1,1,1,1,1,0},
        // the total is 6 and a roll of 3.4 passes running sums 1, 2, 3 and stops at 4, returning
        // index 3.
        float current = 0;
        for (int i = 0; i < items.Length; ++i)
        {
            current += items[i];
            if (rand <= current)
            {

                return i;
            }
        }

        // Reached for an empty array; with all weights zero, the roll and the first running sum
        // are both 0, so the loop returns index 0.
        return 0;

    }

    /// <summary>
    /// Cancels a pending or visible tap bubble and frees speech bubbles again.
    /// </summary>
    public virtual void TryHideClickBubble()
    {
        if (isOnClickBubble)
        {
            isOnClickBubble = false;
            ClickBubble.SetActive(false);
        }
    }

    /// <summary>
    /// The actions array follows the reward index layout 0–6. Indices 0–3 add the item and play a
    /// sound, and 4–6 are empty because the switch handles those cases itself.
    /// </summary>
    public virtual void OnBubbleClicked()
    {
        Action[] actions = {
            () =>
            {
                InventoryHelper.Currency.Add(itemDoober[0], countDoober[0],"npcDoober");

                SuperMarket.Instance.PlaySound("jinbi", "Sounds/TinyFarmSound/");
            },
            () =>
            {
                SuperMarket.Instance.PlaySound("MarketFtueDialogOpen", "Sounds/");
                SuperMarketMgr.AddPrise(countDoober[1], true);
            },
            () =>
            {
                // Energy is added, and its sound played, only when SuperMarket.CanAddEnergy allows
                // it.
                if (SuperMarket.CanAddEnergy())
                {
                    SuperMarket.Instance.PlaySound("MarketFtueDialogOpen", "Sounds/");
                    SuperMarketMgr.AddEnergy(countDoober[2],true);
                }
            },
            () =>
            {
                InventoryHelper.Currency.Add(itemDoober[3], countDoober[3],"npcDoober");

                SuperMarket.Instance.PlaySound("jinbi", "Sounds/TinyFarmSound/");
            },
            () =>
            {
            },
            () =>
            {

            },
            ()=>
            {

            }
        };

        // The flag is cleared and the bubble hidden before paying out, so a second tap cannot
        // reach it.
        isOnClickBubble = false;
        ClickBubble.SetActive(false);
        // Floating rewards start 0.347 units above the buyer; ShopPay and UpdateStarAddition use
        // the same offset.
        Vector3 loc = transform.position + Vector3.up * 0.347f;
        switch (BubbleRewardIndex)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                // The floating reward is created first, then the matching action grants the item.
                FloatingReward.CreateFloatingRewardByItem(loc, itemDoober[BubbleRewardIndex], countDoober[BubbleRewardIndex], 0);
                actions[BubbleRewardIndex]();
                break;
            case 4:
                OnVideoGift();
                break;
            case 5:
                SuperMarket.Instance.PlaySound("MarketFtueDialogOpen", "Sounds/");
                // The last argument 0, 1, 2 staggers the three floating rewards; actions 0–2 then
                // grant coin, prise and energy.
                FloatingReward.CreateFloatingRewardByItem(loc, giftPackageItem[0], giftPackageItemCount[0], 0);
                FloatingReward.CreateFloatingRewardByItem(loc, giftPackageItem[1], giftPackageItemCount[1], 1);
                FloatingReward.CreateFloatingRewardByItem(loc, giftPackageItem[2], giftPackageItemCount[2], 2);
                actions[0]();
                actions[1]();
                actions[2]();
                break;
            case 6:
                // Opens welfare and picks the default tab at random among gifts not yet bought; if
                // both are bought, the dialog keeps its own default tab.
                MarketHud.Instance.OpenWelfareDialog();
                List<EnumTabType> wArrayList = new List<EnumTabType>();
                if (!WelfareGiftManager.Instance.GetGiftByType(WelfareGiftType.Chengzhang).IsBuyed)
                {
                    wArrayList.Add(EnumTabType.GrowUp);
                }
                if (!WelfareGiftManager.Instance.GetGiftByType(WelfareGiftType.Xinshou).IsBuyed)
                {
                    wArrayList.Add(EnumTabType.FreshMan);
                }
                if (wArrayList.Count > 0)
                {
                    WelfareDialog.instance.defaultTab = wArrayList[UnityEngine.Random.Range(0, wArrayList.Count)];
                }
                // Marks welfare as taken, which keeps its weight at zero for every buyer in
                // CreateClickBubble.
                lastWelfareTim = -2;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Shared by all buyers: -1 before first use, -2 after welfare was opened, otherwise the
    /// Time.time of the last welfare roll.
    /// </summary>
    static float lastWelfareTim = -1;

    /// <summary>
    /// 掉落奖励动画
    /// </summary>
    /// <param name="loc"></param> 掉落位置
    /// <param name="item"></param> 掉落图片名字
    /// <param name="amount"></param> 奖励显示数字
    /// <param name="doorAmount"></param> 掉落数量
    /// <param name="index"></param> 掉落间隔设置
    protected void DooberReward(Vector3 loc, String item, int amount, int doorAmount = 1, int index = 0, Action reachOutCallback = null)
    {
        // Pause grows with index, so indices 0, 1, 2 wait 0.1, 0.3 and 0.5 seconds. With
        // addInventory and grantImmediately off, the doober itself grants nothing; only the
        // caller's code pays out.
        GameObject go = SVUIManager.Instance.CreateMyDoober(item, amount, loc, 0, false, doorAmount, index);
        MyDoober myDoober = go.GetComponent<MyDoober>();
        myDoober.pauseTime = 0.1f + index * 0.2f;
        myDoober.textColor = new Color(1f, 1f, 0f, 0f);
        myDoober.enableDooberSize = true;
        myDoober.addInventory = false;
        myDoober.grantImmediately = false;
        myDoober.ReachOutCallback = reachOutCallback;
        myDoober.sysLanguage = LanguageMgr.Instance.CurLanguageType;
    }

    private void OnVideoGift()
    {
        string str = string.Empty;
        // The toast text embeds the reward amount through the localized "ZGotCash" format string.
        str = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZGotCash"), GameCenter.Instance.video_reward_key);
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IOSSDKExction.ShowCommonDomobVideo(-11, VideoSuccessIOS, str);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            // On Android nothing happens when no video is available; on platforms other than iOS
            // and Android, the reward is granted at once with a 1.5-second toast.
            if (GMGSDKAssist.shouldHaveVideo())
            {
                GMGSDKAssist.ShowCommonDomobVideo(-8, VideoSuccessIOS, str);
            }
        }
        else
        {
            VideoSuccessIOS();
            MarketTools.ShowMarketToaster(str, 1.5f, false);
        }
    }

    /// <summary>
    /// A field initializer cannot touch instance members, so this callback only uses singletons. It
    /// spawns a "key" doober for the video reward amount at (0, 0, -5).
    /// </summary>
    private Action VideoSuccessIOS = () =>
        {
            GameObject go = SVUIManager.Instance.CreateDooberForResource("key", GameCenter.Instance.video_reward_key, Vector3.zero, 0, 0, false);
            SVDoober doober = go.GetComponent<SVDoober>();
            doober.transform.position = new Vector3(0, 0, -5.0f);
            doober.PauseTime = 1.0f;
            doober.DisperseOnMap = false;
            doober.EnableDooberSize = true;
            doober.DefaultPaticleName = "Doober_Sparkle_01";
            doober.sysLanguage = LanguageMgr.Instance.CurLanguageType;
        };

    public void OpenWallet(Action openCoin, Action openEnergy, Action openPrise)
    {
        // Reuses a pooled wallet when SuperMarket has one; otherwise it creates one under the
        // cashier and adds it to the pool.
        walletCom = SuperMarket.GetOneWllet();
        if (walletCom == null)
        {
            walletCom = NGUITools.AddChild(MarketCashier.Instance.gameObject, wallet.gameObject).GetComponent<MarketNpcWallet>();
            // The offset is applied once, when the wallet is created, and grows with market level:
            // y is -150, -200 or -250.
            if (SuperMarket.Instance.marketLevel == MarketLevel.Market_LV_1)
            {
                walletCom.transform.localPosition += new Vector3(150, -150, -300);
            }
            else if (SuperMarket.Instance.marketLevel == MarketLevel.Market_LV_2)
            {
                walletCom.transform.localPosition += new Vector3(150, -200, -300);
            }
            else
            {
                walletCom.transform.localPosition += new Vector3(150, -250, -300);
            }
            SuperMarket.PushOneWllet(walletCom);
        }
        walletCom.gameObject.SetActive(true);
        walletCom.belongNpc = this;
        // The three collect callbacks are kept on the buyer until the matching Play methods run
        // them.
        CollectCoin = openCoin;
        CollectEnergy = openEnergy;
        CollectPrise = openPrise;
    }

    public Action CollectCoin;
    public Action CollectEnergy;
    public Action CollectPrise;
    /// <summary>
    /// 执行寄存在当前买家身上的 收金币 动作
    /// </summary>
    public void PlayCollectCoinAnim()
    {
        // Runs the stored coin callback at most once, since it is cleared right after.
        if (CollectCoin != null)
        {
            CollectCoin();
        }

        CollectCoin = null;

    }
    /// <summary>
    /// 执行寄存在当前买家身上的 收声望和能量 动作
    /// </summary>
    public void PlayCollectEnergy_PriseAnim()
    {
        // Runs and clears both stored callbacks, then hides the wallet; this needs an earlier
        // OpenWallet so walletCom is set.
        if (CollectEnergy != null)
        {
            CollectEnergy();
        }
        if (CollectPrise != null)
        {
            CollectPrise();
        }

        CollectEnergy = null;
        CollectPrise = null;
        walletCom.gameObject.SetActive(false);
    }

    public void StartProcedure(string suit = "")
    {


        // BuyerIndex only advances outside the FTUE rails or after quest 03. Every 100 buyers form
        // a shelf-selection group. For example, with prevShelfGroupIndex 0, buyer 101 gives (101 -
        // 1) / 100 = 1, which draws a new config and advances the group to 1.
        if (!FTUEManager.IsOnRails() || MarketGuideManager.IsQuestCompleted("QST_FTUE_SuperMarket_03"))
        {
            SuperMarket.Instance.BuyerIndex++;

            if (((SuperMarket.Instance.BuyerIndex - 1) / 100) != SuperMarket.Instance.prevShelfGroupIndex)
            {
                // With an empty config list, Random.Range(0, 0) returns 0, the bounds check fails
                // and the current config is kept.
                int arrShelfSelectsIndex = UnityEngine.Random.Range(0, MarketConfManager.instance.marketShelfSelects.Count);
                if (arrShelfSelectsIndex >= 0 && arrShelfSelectsIndex < MarketConfManager.instance.marketShelfSelects.Count)
                {
                    SuperMarket.Instance.CurrShelfSelectConf = MarketConfManager.instance.marketShelfSelects[arrShelfSelectsIndex];
                    SuperMarket.Instance.prevShelfGroupIndex = SuperMarket.Instance.prevShelfGroupIndex + 1;
                }
            }
        }

        // The object must be active before the avatar is loaded and any coroutine is started on
        // it.
        this.gameObject.SetActive(true);

        if (InMarket_Self)
        {
            this.gameObject.name = "Buyer_" + SuperMarket.Instance.BuyerIndex;
        }
        else
        {
            this.gameObject.name = "Buyer_Others_" + SuperMarket.Instance.BuyerIndex;
        }



        // Speed is reset on every start, so Burst speed from an earlier life does not carry over.
        speed = 78;

        int num = UnityEngine.Random.Range(0, 100);
        if (num < 50)
        {
            gender = 0;
            animSpeed = 1;
        }
        else
        {
            gender = 1;
            animSpeed = 1;
        }

        // Burst mode in the own market quadruples both walking speed (78 to 312) and animation
        // speed.
        if (SuperMarket.Mode() == MarketMode.Burst && InMarket_Self)
        {
            speed = 312;
            animSpeed = animSpeed * 4;
        }

        // Loading is synchronous, so when this returns the avatar exists and ModelInitEnd has
        // already chosen or restored a state.
        LoadNpcBuyer();

    }

    /// <summary>
    /// Subclasses can override this to return a speed multiplier; the base returns 1.
    /// </summary>
    protected virtual float additionSpeedup()
    {
        return 1;
    }


    /// <summary>
    /// Returns the buyer to a blank state for reuse. It clears targets, payment and guide flags and
    /// destroys the avatar, so the next start instantiates a fresh one. Only the others-market
    /// counter is decremented here.
    /// </summary>
    public void EndProcedure()
    {
        cur_State = null;
        currentPoint = null;
        startState = BuyState.Null;
        targetBuy = null;
        targetShelf = null;
        targetShop = null;
        hasPay = false;
        BornPoint = null;
        this.gameObject.SetActive(false);
        Bubble.ShowTip(string.Empty, false);
        Bubble.ShowIcon(string.Empty, false);
        wallet.gameObject.SetActive(false);
        ShopGuideBuyer = false;
        HouseGuideBuyer = false;
        Destroy(Tran.gameObject);

        if (!InMarket_Self)
        {
            MarketTools.NpcBuyerNumber_OthersMarket--;
        }
    }
    /// <summary>
    /// The state machine advances on the fixed physics step, not per rendered frame.
    /// </summary>
    private void FixedUpdate()
    {
        if (cur_State != null)
        {
            cur_State.Process(this);
        }
    }

    /// <summary>
    /// The shadow only needs updating while the buyer is moving between two waypoints.
    /// </summary>
    protected virtual void Update()
    {
        if (currentPoint != null && targetPoint != null)
        {
            ShowShadow();
        }

        if (bubbleShowTick > 0)
        {
            bubbleShowTick -= Time.deltaTime;
        }
        else if (Bubble.gameObject.activeSelf)
        {
            Bubble.gameObject.SetActive(false);
        }

        UpdateStarAddition();
    }

    float interval
    {
        get
        {
            // Read from config on every access, so a config change affects the next reset of
            // delta.
            return GlobalConfigSingleton.config.StarInCustomerRewardInterval;
        }
    }

    /// <summary>
    /// Pays the star NPC's bonus to this buyer every interval. For example, with an interval of 10,
    /// 10 seconds in the market yield one payment of customerAdditionValue energy or market_prise.
    /// </summary>
    void UpdateStarAddition()
    {
        if (isNpcInMarket && MarketStarNpcManager.isStarNpcInMarket)
        {
            delta -= Time.deltaTime;
            if (delta <= 0)
            {
                MarketStarNpcConf conf = MarketStarNpcBuyer.instance.getNpcConfig();
                string itemName = string.Empty;
                int amount = conf.customerAdditionValue;
                string iconName = string.Empty;
                if (conf.customerAdditionType.Equals("energy"))
                {
                    iconName = "market_energy";
                    itemName = "能量";

                    if (SuperMarket.CanAddEnergy())
                    {
                        SuperMarketMgr.AddEnergy(amount, true);
                    }
                }
                else if (conf.customerAdditionType.Equals("heart"))
                {
                    iconName = "market_prise";
                    itemName = "好评";

                    SVPlayer.Instance.GetInventory("currency").Add("market_prise", amount, string.Empty, false);
                }
                else
                {
                    // An unknown addition type returns without resetting delta, so it is checked
                    // again on the next frame.
                    return;
                }

                // The timer restarts only after a known bonus type was handled.
                delta = interval;

                FloatingReward.CreateFloatingRewardByItem(this.transform.position + Vector3.up * 0.347f, iconName, amount, 0);
            }
        }
    }

    float delta;
    void OnDestroy()
    {
        MarketNotifications.DecorateEditorMode -= DecorateEditorModeCallback;
    }
    #region 影子
    /// <summary>
    /// Outer waypoints hide the shadow and Inner ones show it; any other location type leaves it as
    /// it is.
    /// </summary>
    private void ShowShadow()
    {
        if (currentPoint.posType == LocationType.Outer && shadow.activeSelf)
        {
            shadow.SetActive(false);
        }

        if (currentPoint.posType == LocationType.Inner && !shadow.activeSelf)
        {
            shadow.SetActive(true);
        }
    }
    #endregion
    /// <summary>
    /// Builds the avatar from the loaded prefab under AvatarParent, keeps the prefab's scale and
    /// adds a 3-degree tilt on x. It then takes Anim and Tran from the new instance, so
    /// EndProcedure destroys this avatar.
    /// </summary>
    protected void LoadComplete(GameObject obj)
    {
        AnimAvatar = GameObject.Instantiate(obj) as GameObject;

        AnimAvatar.transform.parent = AvatarParent;
        AnimAvatar.transform.localPosition = Vector3.zero;
        AnimAvatar.transform.localScale = obj.transform.localScale;
        AnimAvatar.transform.localEulerAngles = new Vector3(3f, 0f, 0f);

        Anim = AnimAvatar.GetComponent<Animation>();
        Tran = AnimAvatar.transform;

        if (InMarket_Self)
        {
            // The suffix is the counter before ChooseIntentBuy increments it for this buyer.
            AnimAvatar.name = AnimAvatar.name + "_" + MarketTools.NpcBuyerNumber_SelfMarket;
        }
        else
        {
            AnimAvatar.name = AnimAvatar.name + "_" + MarketTools.NpcBuyerNumber_OthersMarket;
        }

        // The avatar is put on the "UI" layer.
        AnimAvatar.layer = LayerMask.NameToLayer("UI");
        PlayerSuitClothHelper.PlayerSuitCloth suit = AnimAvatar.GetComponent<PlayerSuitClothHelper.PlayerSuitCloth>();
        if (suit != null)
        {
            MarketTools.SetNpcSuit(suit, (PlayerSuitClothHelper.Gender)gender);
        }

        // Must run last, since choosing or restoring a state expects the avatar and Tran to exist.
        ModelInitEnd();
    }

    protected virtual void ModelInitEnd()
    {
        // New buyers choose a target; buyers with a saved startState resume it.
        if (startState == BuyState.Null)
        {
            ChooseIntentBuy();
        }
        else
        {
            Restore();
        }
    }

    protected virtual void LoadNpcBuyer()
    {
        //FTUE中保持对话完毕先行出现一个路人
        if (FTUEManager.IsOnRails())
        {
            // In FTUE, the quest-03 walker and guide buyers in the own market use the guide
            // prefab; shop guides also walk at 273.
            if ((MarketGuideManager.IsQuestActived("QST_FTUE_SuperMarket_03") || ShopGuideBuyer || HouseGuideBuyer) && InMarket_Self)
            {
                roleBuyerPrefab = MarketTools.guideNpcBuyerPrefab;

                if (ShopGuideBuyer)
                {
                    speed = 273;
                }
            }
            else if (startState == BuyState.Null)
            {
                roleBuyerPrefab = MarketTools.GetRolePrefabByGender(gender);
            }
        }
        else if (startState == BuyState.Null)
        {
            roleBuyerPrefab = MarketTools.GetRolePrefabByGender(gender);

        }
        // A restored buyer outside these branches loads whatever roleBuyerPrefab already holds.
        LoadComplete(SVAssetManager.Load<GameObject>("prefabs/characters/" + roleBuyerPrefab));
    }

    public void Restore()
    {
        // Maps the saved state to a new state object. A queued buyer that already paid skips
        // straight to BuyerPayEnd, and one still waiting re-enters the queue with payQueue set.
        switch (startState)
        {
            case BuyState.BuyerGotoBuy:
                cur_State = new BuyerGotoBuy();
                break;
            case BuyState.BuyerBuy:
                cur_State = new BuyerBuy();
                break;
            case BuyState.BuyerPay:
                cur_State = new BuyerPay();
                break;
            case BuyState.BuyerPayQueue:
                if (!hasPay)
                {
                    cur_State = new BuyerPayQueue();
                    payQueue = true;
                }
                else
                {
                    cur_State = new BuyerPayEnd();
                }
                break;
            case BuyState.BuyerPayEnd:
                cur_State = new BuyerPayEnd();
                break;
        }
        // For startState values not listed, cur_State keeps its current value before Enter is
        // called.
        cur_State.Enter(this);
    }

    public void ChooseIntentBuy()
    {


        // Counts this buyer in its market's NPC total; EndProcedure gives back only the
        // others-market slot.
        if (InMarket_Self)
        {
            MarketTools.NpcBuyerNumber_SelfMarket++;
        }
        else
        {
            MarketTools.NpcBuyerNumber_OthersMarket++;
        }

        hasPay = false;
        payQueue = false;

        // Until FTUE quest 03 completes, every buyer starts at the "Transfer3" waypoint, turned to
        // 175 degrees.
        if (!SVQuestManager.isQuestCompleted("QST_FTUE_SuperMarket_03"))
        {
            currentPoint = GameActionUtils.FindObjectByName("Transfer3").GetComponent<MarketPathWaypoint>();
            AvatarParent.localEulerAngles = new Vector3(0, 175, 0);
        }
        else
        {
            //FTUE完成后化妆产相关人物路线
            if (!SVQuestManager.isQuestCompleted("QST_FTUE_SuperMarket_Shops")
                 && ShopGuideBuyer && InMarket_Self)
            {
                currentPoint = GameActionUtils.FindObjectByName("TransferBreakfast").GetComponent<MarketPathWaypoint>();
                this.transform.position = currentPoint.transform.position;
                AvatarParent.localEulerAngles = new Vector3(0, 45, 0);

                var shops = MarketShopsManager.Instance.GetMarketShops();
                targetShop = shops.Find(v => v.shopCategory == ShopCategory.Breakfast);

                cur_State = new BuyerGotoShop();
                cur_State.Enter(this);
                // Shop guides enter BuyerGotoShop and leave here, skipping shelf choice,
                // targetPoint and AddNpcUnit, which would otherwise overwrite their state.
                return;//return出来不然会被覆盖
            }
            else
            {
                if (currentPoint == null)
                {
                    if (!HouseGuideBuyer)
                    {
                        if (SuperMarket.Mode() == MarketMode.Normal)
                        {
                            if (InMarket_Self)
                            {
                                // Normal mode spawns at SuperMarket's born point, or at a random
                                // born point of the other market.
                                currentPoint = SuperMarket.Instance.GetBornPoint();
                                BornPoint = currentPoint as MarketWaypoint;
                            }
                            else
                            {
                                currentPoint = CurMarket.BornPos[UnityEngine.Random.Range(0, CurMarket.BornPos.Count)];
                            }

                            BornPoint = currentPoint as MarketWaypoint;
                        }
                        else
                        {
                            // Burst spawn points are not treated as born points: BornPoint keeps
                            // its previous value.
                            if (InMarket_Self)
                            {
                                currentPoint = SuperMarket.Instance.BurstBornPos[UnityEngine.Random.Range(0, SuperMarket.Instance.BurstBornPos.Count)];
                            }
                            else
                            {
                                currentPoint = CurMarket.BurstBornPos[UnityEngine.Random.Range(0, CurMarket.BurstBornPos.Count)];
                            }
                        }
                    }
                    else
                    {
                        //迎客套线路
                        if (InMarket_Self)
                        {
                            currentPoint = SuperMarket.Instance.GetBornPointOnlyHouse();
                            BornPoint = currentPoint as MarketWaypoint;
                        }
                    }
                }
            }

        }



        //与普通购买者相同初识路线, 任务完毕在普通购买者和家的店员购物线路中择其一
        this.transform.position = currentPoint.transform.position;



        // The text is set with showText false.
        if(GameCenter.Instance.GameLanguage == SystemLanguage.ChineseSimplified)
            Bubble.ShowTip("今天该买什么呢？", false);
        else
        {
            Bubble.ShowTip("What to buy today ?", false);
        }
        // Only authorized shelf goods can be wanted. With none, the method returns before any
        // state is set, and the buyer stays idle at its spawn.
        List<MarketShelfGoodData> lstData = LTComm.Singleton<SuperMarketMgr>.Instance.shelfGoodsDatas.FindAll(v => v.authorize == true);

        if (lstData == null || lstData.Count == 0)
        {
            return;
        }
        MarketShelfGoodData _marketShelfGoodData = lstData[UnityEngine.Random.Range(0, lstData.Count)];


        if (!FTUEManager.IsOnRails() || MarketGuideManager.IsQuestCompleted("QST_FTUE_SuperMarket_03"))
        {
            if (InMarket_Self)
            {
                // First guess: the goods config for the random entry and a random shelf of its
                // kind. The branches below may replace both.
                targetBuy = MarketConfManager.instance.markeGoods.Find(v => v.id == _marketShelfGoodData.id);
                var shelfsForKind = SuperMarket.Instance.shelfList.FindAll(v => v.shelfOffer.kind == targetBuy.kind);
                targetShelf = shelfsForKind[UnityEngine.Random.Range(0, shelfsForKind.Count)];

                //移除优先消费物品必消费的选货逻辑
                if(!SuperMarket.ShouldEnsureTarget)
                {
                    ////优选消费物品[权衡货梯库存与顾客消费物品选择]

                    int _marketShelfKind = 1;
                    int i = 0;
                    int targetRandom = i, curNums = i, totalNums = i;
                    List<MarketShelf> canSelectShelfs = new List<MarketShelf>();
                    List<MarketGoodConf> npcCanBuyGoods = new List<MarketGoodConf>();

                    string strShelfKind = SuperMarket.Instance.CurrShelfSelectConf.arrShelfKind;
                    string[] arrShelfKind = strShelfKind.Split(',');
                    // The config must list exactly 100 comma-separated kinds, one per buyer in a
                    // group. For example, BuyerIndex 205 reads entry (205 - 1) % 100 = 4. Any
                    // other count keeps kind 1.
                    if(arrShelfKind != null && arrShelfKind.Length ==100)
                    {
                        int arrShelfKindIndex =  (SuperMarket.Instance.BuyerIndex - 1) % 100;
                        if (arrShelfKindIndex >= 0 && arrShelfKindIndex <= 99)
                        {
                            // Entries must be integer strings, since Convert.ToInt32 throws on
                            // anything else.
                            _marketShelfKind = System.Convert.ToInt32(arrShelfKind[arrShelfKindIndex]);
                        }
                    }

                    List<MarketShelf> curShelfs = SuperMarket.Instance.shelfList.FindAll(v => v.shelfOffer.kind == _marketShelfKind);

                    foreach (MarketShelf _m in curShelfs)
                    {
                        // A cur_goodId of -1 marks an empty shelf, which cannot be chosen.
                        if (_m.shelfOffer.cur_goodId == -1)
                        {
                            //货架上没商品，不计入选择
                        }
                        else
                        {
                            canSelectShelfs.Add(_m);
                        }
                    }



                    // With no stocked shelf of the picked kind, the first guess's goods stay and
                    // only the shelf is re-rolled.
                    if (canSelectShelfs.Count == 0)
                    {
                        //未选择到分类 都是空的货架 再次随意选择，保证能选择到  结果理论不存在
                        targetShelf = shelfsForKind[UnityEngine.Random.Range(0, shelfsForKind.Count)];
                    }
                    else
                    {
                        //热卖货物优先消费
                        MarketShelf hotSellShelf = SuperMarket.Instance.shelfList.Find(v => v.ShelfState() == MarketShelfState.HotSell);
                        // Half the time, the first hot-selling shelf in the market wins, whatever
                        // its kind, and the buyer wants its goods.
                        if (hotSellShelf != null && UnityEngine.Random.Range(0, 100) < 50)
                        {
                            targetShelf = hotSellShelf;
                            targetBuy = targetShelf.cur_GoodsConf;
                        }
                        else
                        {
                            //生成消费物品表供随机选择
                            foreach (MarketShelf mShelf in canSelectShelfs)
                            {
                                npcCanBuyGoods.Add(MarketConfManager.instance.GetGoodDataById(mShelf.shelfOffer.cur_goodId));
                            }

                            foreach (MarketGoodConf _m in npcCanBuyGoods)
                            {
                                totalNums += _m.categoryRate;
                            }
                            // Weighted by categoryRate. For example, rates 2, 3, 5 total 10, and
                            // an int roll of 0–9 picks the first for 0–1, the second for 2–4 and
                            // the third for 5–9. If every rate is 0, no goods match and the first
                            // guess stays.
                            targetRandom = UnityEngine.Random.Range(0, totalNums);
                            foreach (MarketGoodConf _m in npcCanBuyGoods)
                            {
                                curNums += _m.categoryRate;

                                if (targetRandom < curNums)
                                {

                                    targetBuy = _m;
                                    // The buyer goes to a random one of the stocked shelves
                                    // offering the chosen goods.
                                    List<MarketShelf> goodsShelfs = canSelectShelfs.FindAll(v => v.shelfOffer.cur_goodId == _m.id);
                                    targetShelf = goodsShelfs[UnityEngine.Random.Range(0, goodsShelfs.Count)];

                                    break;
                                }

                            }


                        }

                    }

                    BuyerUnrestock = false;
                }
                else // 优先消费必须消费  需要考虑 缺货情况  选择到的就是货品
                {
                    //优选消费物品[仅消费优待消费物品]
                    //获取开放的商店物品列表
                    List<MarketGoodConf> marketLevelOpenGoods = MarketConfManager.instance.markeGoods.FindAll(v => MarketConfManager.instance.GetGoodDataById(v.id).unlockPrise <= LTComm.Singleton<SuperMarketMgr>.Instance.mPrise);

                    // Picks goods that no stocked shelf offers right now, and may return null if
                    // all of them are on shelves.
                    targetBuy = goodsSelectRandom(marketLevelOpenGoods);

                    if (targetBuy != null)
                    {
                        targetShelf = shelfSelectRandom(targetBuy);
                    }

                    BuyerUnrestock = true;
                    // The flag is consumed, so only one buyer takes the ensure branch per request.
                    SuperMarket.ShouldEnsureTarget = false;
                }
            }
            else
            {
                // In another player's market, the buyer wants one of five treasure goods ids,
                // chosen uniformly.
                int[] treasureIds = new int[] { 1000, 2000, 3000, 4000, 5000 };//宝箱ID
                targetBuy = MarketConfManager.instance.GetGoodDataById(treasureIds[UnityEngine.Random.Range(0, treasureIds.Length)]);

                List<MarketShelf> shelfsForKind = CurMarket.shelfList.FindAll(v => v.shelfOffer != null && v.shelfOffer.kind == targetBuy.kind);
                // When CurMarket has no shelf of that kind, targetShelf keeps its previous value.
                if (shelfsForKind != null && shelfsForKind.Count > 0)
                {
                    targetShelf = shelfsForKind[UnityEngine.Random.Range(0, shelfsForKind.Count)];
                }
            }
        }


        if (FTUEManager.IsOnRails())
        {
            // Before quest 03, the tutorial buyer goes to the first stocked shelf and wants what
            // it holds.
            if (!MarketGuideManager.IsQuestCompleted("QST_FTUE_SuperMarket_03"))
            {
                targetShelf = SuperMarket.Instance.shelfList.Find(v => v.shelfOffer.cur_goodId != -1);
                targetBuy = targetShelf.cur_GoodsConf;

                cur_State = new BuyerGotoBuy();
            }
            else
            {
                cur_State = new BuyerGotoBuy();
            }
        }
        else
        {
            cur_State = new BuyerGotoBuy();
        }
        // Every path reaching here needs a targetShelf, since its waypoint becomes the walking
        // target.
        targetPoint = targetShelf.wayPoint;
        cur_State.Enter(this);
        AddNpcUnit();
    }

    /// <summary>
    /// 根据配置得到一个商品
    /// </summary>
    /// <param name="lstGoods"></param>
    /// <returns></returns>
    MarketGoodConf goodsSelectRandom(List<MarketGoodConf> lstGoods)
    {
        MarketGoodConf goodConf = null;
        // Keeps only goods for which restockedGoods is false, and returns one of them at random,
        // or null when there are none.
        List<MarketGoodConf> canRestockedGoods = lstGoods.FindAll(v => !restockedGoods(v));
        if (canRestockedGoods != null && canRestockedGoods.Count > 0)
        {
            return canRestockedGoods[UnityEngine.Random.Range(0, canRestockedGoods.Count)];
        }

        return goodConf;
    }

    MarketShelf shelfSelectRandom(MarketGoodConf goods)
    {
        MarketShelf shelf = null;
        // Shelves are matched by their Kind cast to int against the goods kind, and one is picked
        // at random.
        List<MarketShelf> shelfs = SuperMarket.Instance.shelfList.FindAll(v => (int)v.Kind == goods.kind);
        if (shelfs != null)
        {
            return shelfs[UnityEngine.Random.Range(0, shelfs.Count)];
        }
        return shelf;
    }

    bool restockedGoods(MarketGoodConf goods)
    {
        List<MarketShelf> shelfs = SuperMarket.Instance.shelfList;
        // Returns true as soon as any stocked shelf offers the goods; empty shelves (cur_goodId
        // -1) are skipped.
        for (int i = 0; i < shelfs.Count; ++i)
        {
            if (shelfs[i].shelfOffer.cur_goodId == -1)
            {
                continue;
            }
            if (shelfs[i].cur_GoodsOffer.id == goods.id)
            {
                return true;
            }
        }
        return false;
    }

    private void AddNpcUnit()
    {
        // Fills a record of this buyer: amount and star use -1, the start point's name goes in
        // quitWayPoint and the state is BuyerGotoBuy.
        MarketNpcBuyerUnit unit = new MarketNpcBuyerUnit();
        unit.IntanceID = this.GetInstanceID();
        unit.target_shelf_Id = targetShelf.shelfId;
        unit.target_goods_Id = targetBuy.id;
        unit.star = -1;
        unit.buyed_goods_Amound = -1;
        unit.roleBuyerPrefabStr = npcBuyerPrefab;
        unit.quitWayPoint = currentPoint.name;
        unit.buyerState = BuyState.BuyerGotoBuy;
        unit.localPos = this.transform.localPosition;
        unit.hasPay = false;
    }

    void BuyInFtueQuest(MarketShelf shelf)
    {
        // Meant as a MarketShelfRestockEnd handler while the buyer wanders. It casts cur_State to
        // BuyerWander and starts walking from its orientPoint to the restocked shelf.
        currentPoint = ((BuyerWander)cur_State).orientPoint.GetComponent<MarketPathWaypoint>();
        targetPoint = shelf.wayPoint;
        targetShelf = shelf;
        targetBuy = shelf.cur_GoodsConf;

        cur_State = new BuyerGotoBuy();
        cur_State.Enter(this);
        // The handler removes itself, so it fires for one restock only.
        MarketNotifications.MarketShelfRestockEnd -= BuyInFtueQuest;
    }

    protected void DetermineTargetWayPoint(List<MarketShelf> shelfsForKind, List<MarketShelf> shelfs)
    {
        // A random shelf from shelfs wins when there are any. Otherwise shelfsForKind is used,
        // which must then be non-empty.
        targetShelf = null;
        if (shelfs.Count > 0)
        {
            targetShelf = shelfs[UnityEngine.Random.Range(0, shelfs.Count)];
        }
        else
        {
            targetShelf = shelfsForKind[UnityEngine.Random.Range(0, shelfsForKind.Count)];
        }
    }

    public bool ReComputePath(MarketWaypoint hotSellPoint)
    {
        // Only a buyer walking to a shelf can reroute to a hot-selling point; in any other state
        // this returns false.
        if (cur_State is BuyerGotoBuy)
        {
            BuyerGotoBuy tempState = (BuyerGotoBuy)cur_State;
            return tempState.ReComputePath(hotSellPoint);
        }
        return false;
    }

    public void PushInPool()
    {
        EndProcedure();
    }

    /// <summary>
    /// Respawns a pooled buyer. The point set here survives into ChooseIntentBuy because
    /// currentPoint is non-null there.
    /// </summary>
    public void PopOutPool()
    {
        speed = 78;
        if (InMarket_Self)
        {
            currentPoint = SuperMarket.Instance.GetBornPoint();
        }
        else
        {
            currentPoint = CurMarket.BornPos[UnityEngine.Random.Range(0, CurMarket.BornPos.Count)];
        }
        BornPoint = currentPoint as MarketWaypoint;
        // In Burst mode the start point is replaced by a burst point; BornPoint still refers to
        // the normal born point picked above.
        if (SuperMarket.Mode() == MarketMode.Burst)
        {
            if (InMarket_Self)
            {
                speed = 312;
                currentPoint = SuperMarket.Instance.BurstBornPos[UnityEngine.Random.Range(0, SuperMarket.Instance.BurstBornPos.Count)];
            }
            else
            {
                speed = 78;
                currentPoint = CurMarket.BurstBornPos[UnityEngine.Random.Range(0, CurMarket.BurstBornPos.Count)];
            }
        }
        this.transform.position = currentPoint.transform.position;
        // The tap collider may have been left off by decorate mode, so it is turned back on before
        // the buyer restarts.
        BoxCollider box = ClickBubble.GetComponent<BoxCollider>();
        if (box != null)
        {
            if (!box.enabled)
            {
                box.enabled = true;
            }
        }
        StartProcedure();
    }

    /// <summary>
    /// Runs the callback after time seconds; the callback must not be null.
    /// </summary>
    public IEnumerator DelayShowTip(Action callback, float time)
    {
        yield return new WaitForSeconds(time);
        callback();
    }

    /// <summary>
    /// The category's int value reuses the bubble reward layout 0–6. For 0–3, payAmount replaces
    /// the fixed countDoober amount, and the floating text carries the localized "ExtraMoney"
    /// label.
    /// </summary>
    public void ShopPay(ShopPayCategory category, int payAmount)
    {
        Action[] actions = {
            () =>
            {
                InventoryHelper.Currency.Add(itemDoober[0], payAmount,"shopPay");

                SuperMarket.Instance.PlaySound("jinbi", "Sounds/TinyFarmSound/");
            },
            () =>
            {
                SuperMarket.Instance.PlaySound("MarketFtueDialogOpen", "Sounds/");
                SuperMarketMgr.AddPrise(payAmount, true);
            },
            () =>
            {
                if (SuperMarket.CanAddEnergy())
                {
                    SuperMarket.Instance.PlaySound("MarketFtueDialogOpen", "Sounds/");
                    SuperMarketMgr.AddEnergy(payAmount,true);
                }
            },
           () =>
            {
                InventoryHelper.Currency.Add(itemDoober[3], payAmount,"shopPay");

                SuperMarket.Instance.PlaySound("jinbi", "Sounds/TinyFarmSound/");
            },
            ()=>{},
            ()=>{},
            ()=>{}
        };

        Vector3 loc = transform.position + Vector3.up * 0.347f;
        int randIndex = (int)category;
        switch (randIndex)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                FloatingReward.CreateFloatingRewardByItem(loc, itemDoober[randIndex], payAmount, 0, LanguageConfManager.Instance.GetLanguageStrByKey("ExtraMoney"));
                actions[randIndex]();
                break;
            case 4:
                OnVideoGift();
                break;
            case 5:
                SuperMarket.Instance.PlaySound("MarketFtueDialogOpen", "Sounds/");
                FloatingReward.CreateFloatingRewardByItem(loc, giftPackageItem[0], giftPackageItemCount[0], 0);
                FloatingReward.CreateFloatingRewardByItem(loc, giftPackageItem[1], giftPackageItemCount[1], 1);
                FloatingReward.CreateFloatingRewardByItem(loc, giftPackageItem[2], giftPackageItemCount[2], 2);
                actions[0]();
                actions[1]();
                actions[2]();
                break;
            case 6:
                MarketHud.Instance.OpenWelfareDialog();

                List<EnumTabType> wArrayList = new List<EnumTabType>();
                if (!WelfareGiftManager.Instance.GetGiftByType(WelfareGiftType.Chengzhang).IsBuyed)
                {
                    wArrayList.Add(EnumTabType.GrowUp);
                }
                if (!WelfareGiftManager.Instance.GetGiftByType(WelfareGiftType.Xinshou).IsBuyed)
                {
                    wArrayList.Add(EnumTabType.FreshMan);
                }
                if (wArrayList.Count > 0)
                {
                    WelfareDialog.instance.defaultTab = wArrayList[UnityEngine.Random.Range(0, wArrayList.Count)];
                }
                // Same effect as in OnBubbleClicked: welfare stays off for all buyers.
                lastWelfareTim = -2;
                break;
            default:
                break;
        }
    }

    public Vector3 GetPathDirection(string from, string to)
    {
        MarketLevel curLevel = SuperMarket.Instance.marketLevel;
        // A buyer in another player's market reads that market's level, not the player's own.
        if (!InMarket_Self && CurMarket != null)
        {
            curLevel = CurMarket.marketLevel;
        }

        // Directions are stored per market level, and the dictionary indexer throws if a level has
        // no entry.
        List<MarketPathDirectionConf> lstDirection = MarketConfManager.instance.marketPathDirections[curLevel];
        MarketPathDirectionConf direction = null;
        foreach (MarketPathDirectionConf dir in lstDirection)
        {
            if (dir.from.Equals(from) && dir.to.Equals(to))
            {
                direction = dir;
                break;
            }
        }
        if (direction != null)
        {
            return direction.direction;
        }
        // Without an exact match, the reverse edge is turned 180 degrees around y. For example, if
        // A to B is (0, 90, 0), then B to A gives (0, 270, 0); with no edge either way, the result
        // is Vector3.zero.
        direction = lstDirection.Find(v => v.from.Equals(to) && v.to.Equals(from));
        if (direction != null)
        {
            return direction.direction + new Vector3(0, 180, 0);
        }
        return Vector3.zero;
    }
}
