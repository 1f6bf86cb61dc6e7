/*
 * Runs a card-flip reward round. Start picks one MagicCardContent, shows a shuffled copy, plays
 * the hide animation after three seconds and enters PlayState two seconds later; card taps and
 * open-all both require that state. Each tap goes through MagicCardGroupItem to ShowOneMagicCard,
 * which charges keys, pays keys or coins times the pending multiplier and advances MagicCardSetp.
 * When keys run short it starts the payment SDK and refuses the flip instead. The open-all button
 * charges a fixed amount once, after which Update reveals one card per second for free. A per-day
 * open count kept in PlayerPrefs sets validTime, which gates flipping.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using CYRINO.Dravalin.ZLocalization;
using UnityEngine;

#endregion

public class MagicCardDialog : MonoBehaviour, IHardwareBackButtonHandler
{
    /// <summary>
    /// Inventory key charged for flips and topped up in OnDialogClosing.
    /// </summary>
    private string MagicCardCostType = "key";
    /// <summary>
    /// Daily open limit; Start turns it into validTime.
    /// </summary>
    private int limitNum = 20;
    /// <summary>
    /// Set in Awake to the most recently awoken dialog.
    /// </summary>
    public static MagicCardDialog Instance;
    /// <summary>
    /// Static, so every dialog shares it; GetOneMagicCardContent picks from it and returns null
    /// when it is empty.
    /// </summary>
    public static List<MagicCardContent> MagicCardContentList = new List<MagicCardContent>();
    /// <summary>
    /// Round being played; ShowOneMagicCard pays its cards in list order, indexed by MagicCardSetp,
    /// whichever slot was tapped.
    /// </summary>
    private MagicCardContent MagicCardContentData;
    /// <summary>
    /// Shuffled copy of the round, shown on the board at start and passed to the record dialog.
    /// </summary>
    private MagicCardContent MagicCardRecordData;
    public GameObject CardGroup;
    private Animation CardGroupAnimation;
    /// <summary>
    /// Multiplier for the next key or coin card; 1 means no multiplier.
    /// </summary>
    private int MagicCardDouble;
    private GameObject[] CardObject;
    /// <summary>
    /// Number of cards flipped so far, which is also the index of the next card paid out of
    /// MagicCardContentData.
    /// </summary>
    private int MagicCardSetp;
    /// <summary>
    /// Key price of the next normal flip: 0 before the first flip, then 2 to the power of
    /// MagicCardSetp.
    /// </summary>
    private int MagicCardCostAmount;

    public SVDialog MagicCardRecordDialog;
    public MagicCardDialogState MagicCardDialogState;
    public GameObject TitleGroup;
    public UILabel TitleLabel;
    public SVDialog ConfirmDialog;
    private GameObject GuideGameObject;


    /// <summary>
    /// True while the first-double guide coroutine runs; taps, closing, the record button and
    /// open-all all return early while it is set.
    /// </summary>
    [HideInInspector] public bool IsGuideMode;
    public SVDialog GuideModeDialog;

    /// <summary>
    /// HUD that was current before Start swapped in the mini HUD; OnDestroy puts it back.
    /// </summary>
    private SVHud oldHud;
    public GameObject minihud;

    public SVDialog MagicCardCloseConfirmDialog;
    public UILabel labelNum;
    /// <summary>
    /// Flips left today, computed in Start; MagicCardGroupItem also checks it before letting a card
    /// flip.
    /// </summary>
    public int validTime;
    /// <summary>
    /// Store entry with id 8, looked up by the payment callbacks and used to credit its items.
    /// </summary>
    private StoreCurrency curr;

    /// <summary>
    /// Returns the first content on the very first round (PlayerPrefs flag MagicCardFirst unset or
    /// 0) and sets the flag; after that it returns a random one. Returns null when the list is
    /// empty.
    /// </summary>
    private MagicCardContent GetOneMagicCardContent()
    {
        if (MagicCardContentList.Count > 0)
        {
            if (PlayerPrefs.GetInt("MagicCardFirst") == 0)
            {
                PlayerPrefs.SetInt("MagicCardFirst", 1);
                PlayerPrefs.Save();
                return MagicCardContentList[0];
            }

            // Integer Random.Range excludes the upper bound, so the index stays inside the list.
            int index = UnityEngine.Random.Range(0, MagicCardContentList.Count);
            return MagicCardContentList[index];
        }
        else
        {
            return null;
        }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        MagicCardDouble = 1;
        MagicCardCostAmount = 0;
        MagicCardDialogState = MagicCardDialogState.ShowState;
        MagicCardSetp = 0;
        // Slots are the children of CardGroup in hierarchy order, and ShowMagicCardView reads the
        // record list by the same positions, so the round needs at least as many cards as there
        // are slots.
        CardObject = new GameObject[CardGroup.transform.childCount];
        for (int i = 0; i < CardGroup.transform.childCount; i++)
        {
            CardObject[i] = CardGroup.transform.GetChild(i).gameObject;
        }

        // Disperses the HUD while the dialog is open; OnDestroy raises the matching reset.
        HUDTween.RaiseTween(HUDTweenType.disperse, null);

        CardGroupAnimation = CardGroup.GetComponent<Animation>();

        MagicCardContentData = GetOneMagicCardContent();
        // With no content the board is not built, but the title, the hide timer and the open count
        // still run.
        if (MagicCardContentData != null)
        {
            CreateMagicCardRecordDate();
            ShowMagicCardView();
        }

        TitleGroup.SetActive(true);
        TitleLabel.text = "奖励";

        // Called by name. HideMagicCardView moves ShowState to StartState, and SetPlayState
        // follows two seconds later.
        Invoke("HideMagicCardView", 3.0f);

        oldHud = SVUIManager.Instance.CurrentHud;
        // The mini HUD stays current for the dialog's lifetime.
        SVUIManager.Instance.CurrentHud = minihud.GetComponent<SVHud>();

        //计算次数
        int amount = CardTimesControl();
        // Worked example: with a limit of 20, the first open today counts 1, so validTime is 20;
        // the 21st open gives 0, and the clamp keeps the 22nd and later at 0 instead of going
        // negative.
        validTime = limitNum - amount + 1 >= 0 ? limitNum - amount + 1 : 0;
        labelNum.text = "剩余次数: " + validTime.ToString();
    }


    private void OnDestroy()
    {
        // The old HUD is put back only while SVGameStateManager still exists.
        if (SVGameStateManager.Instance != null)
        {
            HUDTween.MomentarilyPreventOtherTweens = false;
            HUDTween.RaiseReset(HUDTweenType.disperse, null);

            SVUIManager.Instance.CurrentHud = oldHud;
        }
    }


    /// <summary>
    /// Below level 5 this tops keys back up to 10; for example, 3 keys get 7 added. At 10 or more
    /// keys nothing is added.
    /// </summary>
    private void OnDialogClosing()
    {
        HideParticleSystem();
        SVInventory Inventory = InventoryHelper.Currency;
        if (SVLevelManager.CurLevel < 5 && Inventory.GetCount(MagicCardCostType) < 10)
        {
            int num = 10 - Inventory.GetCount(MagicCardCostType);
            Inventory.Add(MagicCardCostType, num, "MagicCardConfimKeyEnough", false);
        }
    }

    /// <summary>
    /// Builds MagicCardRecordData as a random permutation of the round. It copies the card list,
    /// then moves random elements out of the copy until it is empty, so MagicCardContentData keeps
    /// its order and the record keeps the same id.
    /// </summary>
    private void CreateMagicCardRecordDate()
    {
        MagicCardContent mcc = new MagicCardContent();
        mcc.id = MagicCardContentData.id;
        for (int i = 0; i < MagicCardContentData.MagicCard.Count; i++)
        {
            mcc.MagicCard.Add(MagicCardContentData.MagicCard[i]);
        }

        this.MagicCardRecordData = new MagicCardContent();

        MagicCardRecordData.id = mcc.id;
        while (mcc.MagicCard.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, mcc.MagicCard.Count);
            MagicCardRecordData.MagicCard.Add(mcc.MagicCard[index]);
            mcc.MagicCard.RemoveAt(index);
        }
    }

    /// <summary>
    /// Sets up each slot from the shuffled record and picks the special cards. Each card has a 30%
    /// chance until two are chosen. The second-to-last card is forced when none has been chosen,
    /// and the last when only one has, so with two or more slots exactly two end up special.
    /// </summary>
    private void ShowMagicCardView()
    {
        int SpecialAmount = 0;
        for (int i = 0; i < CardObject.Length; i++)
        {
            MagicCardItem item = MagicCardRecordData.MagicCard[i];
            bool IsGet = MagicCardSetp > item.id;
            int step = item.id;
            string icon = item.MagicCardItemIconName();
            int amount = item.num;
            bool IsSpecial = false;
            if (SpecialAmount < 2 && UnityEngine.Random.Range(0, 100) < 30)
            {
                IsSpecial = true;
                SpecialAmount++;
            }
            if (i == CardObject.Length - 2 && SpecialAmount == 0)
            {
                IsSpecial = true;
                SpecialAmount++;
            }
            if (i == CardObject.Length - 1 && SpecialAmount == 1)
            {
                IsSpecial = true;
                SpecialAmount++;
            }
            // SpecialAmount is the running count, so the first special card gets 1 and the second
            // gets 2. MagicCardGroupItem and ShowConfirmDialog choose different art and text by
            // that value.
            CardObject[i].GetComponent<MagicCardGroupItem>().Setup(this, IsSpecial, SpecialAmount, IsGet, step, icon, amount);
        }
        CardGroupAnimation.Play("MagicCardGroup1");
    }

    /// <summary>
    /// Acts only in ShowState. The timer, the start button, a card tap and open-all can all call
    /// it, and only the first call has any effect.
    /// </summary>
    public void HideMagicCardView()
    {
        if (MagicCardDialogState == MagicCardDialogState.ShowState)
        {
            MagicCardDialogState = MagicCardDialogState.StartState;
            CardGroupAnimation.Play("MagicCardGroup2");
            HideParticleSystem();
            Invoke("SetPlayState", 2.0f);
        }
    }

    /// <summary>
    /// Invoked by name from HideMagicCardView two seconds after the hide animation starts.
    /// </summary>
    public void SetPlayState()
    {
        MagicCardDialogState = MagicCardDialogState.PlayState;
    }

    public void OnMagicCardStartButtonClick()
    {
        HideMagicCardView();
    }

    public void LookRecordButtonClick()
    {
        if (IsGuideMode)
        {
            return;
        }
        // While the open-all reveal runs, the record is blocked until MagicCardSetp reaches 9.
        if (getAllReward && MagicCardSetp != 9)
        {
            return;
        }

        GameObject obj = SVUIManager.Instance.OpenDialog(MagicCardRecordDialog);
        MagicCardRecordDialog MagicCardRecordDialogObj = obj.GetComponent<MagicCardRecordDialog>();
        // Passes the shuffled record and the flip count; the record dialog marks as taken each
        // card whose id is at most that count.
        MagicCardRecordDialogObj.Setup(MagicCardRecordData, MagicCardSetp);
    }

    /// <summary>
    /// Pays out the next card of the round and returns it. It returns null without changing the
    /// flip state when guide mode is on or keys are short, and that null tells
    /// MagicCardGroupItem.UpdateContent not to flip the slot.
    /// </summary>
    public MagicCardItem ShowOneMagicCard(bool isSpecial, bool isDeductKey)
    {
        if (IsGuideMode)
        {
            return null;
        }

        if (isDeductKey)
        {
            // Matches the price shown by ShowConfirmDialog: after three flips MagicCardCostAmount
            // is 8, so a special card costs 208 keys.
            int needKey = isSpecial ? MagicCardCostAmount + 200 : MagicCardCostAmount;
            if (InventoryHelper.Currency.GetCount(MagicCardCostType) >= needKey)
            {
                InventoryHelper.DeductRequirements(new Dictionary<string, int> {{MagicCardCostType, needKey}},
                    InventoryHelper.Currency, "MagicCardRemove");
            }
            else
            {
                // Payment path. On completion the callback credits every item of store entry 8
                // straight into the inventory, since these doobers have addInventory off and only
                // display the gain. The refused flip is not retried; the player must tap again.
                Action PaymentSecondComfirmClick = delegate { 
                    Action callback = delegate
                    {
                        for (int i = 0;i<IAPManager_New.Instance.StoreCurrencyList.Count;i++){
                            StoreCurrency temp = IAPManager_New.Instance.StoreCurrencyList[i];
                            if (temp.id == 8)
                            {
                                curr = temp;
                                break;
                            }
                        }

                        foreach (var currencyItem in curr.items)
                        {
                            // Offsets fall between -0.5 and 0.49 in x and y, with z at -1, and
                            // serve as both spawn offset and position.
                            Vector3 offset = new Vector3(UnityEngine.Random.Range(-50, 50) * 0.01f, UnityEngine.Random.Range(-50, 50) * 0.01f, -1.0f);
                            SVDoober doober = SVUIManager.Instance.CreateDooberForResource(currencyItem.key, currencyItem.amount, offset).GetComponent<SVDoober>();
                            doober.transform.position = offset;
                            doober.PauseTime = 1.0f;
                            doober.DisperseOnMap = false;
                            doober.TextColor = new Color(1.0f, 1.0f, 1.0f);
                            doober.EnableDooberSize = true;
                            doober.DefaultPaticleName = "Doober_Sparkle_01";
                            doober.addInventory = false;
                            InventoryHelper.Currency.Add(currencyItem.key, currencyItem.amount, "shopItemGrid", false);

                        }
                    };
                    PaymentUnityManager.PaymentCallback = callback;
                    PaymentSDK.getInstance.doCharge(15, 53);
                };
                // When IsCP is true the SDK asks for a second confirmation and runs the charge
                // only through its callback; otherwise the charge starts at once.
                if (PaymentSDK.getInstance.IsCP())
                {  
                    PaymentSDK.getInstance.PaymentSecondComfirm(4, "是否花费28元购买480现金？", string.Empty, PaymentSecondComfirmClick);
                      
                }
                else
                {
                    PaymentSecondComfirmClick();
                }
                return null;
            }
        }

        MagicCardItem item = MagicCardContentData.MagicCard[MagicCardSetp];
        MagicCardSetp++;
        // Special cards spawn an extra key doober worth 205 to 219 on top of the card's own
        // reward.
        if (isSpecial)
        {
            Vector3 specialOffset = new Vector3(UnityEngine.Random.Range(-50, 50) * 0.01f,
                UnityEngine.Random.Range(-50, 50) * 0.01f, -1.0f);
            SVDoober doobers = SVUIManager.Instance.CreateDooberForResource("key", UnityEngine.Random.Range(205, 220), specialOffset).GetComponent<SVDoober>();
            doobers.transform.position = specialOffset;
            doobers.PauseTime = 1.0f;
            doobers.DisperseOnMap = false;
            doobers.TextColor = new Color(1.0f, 1.0f, 1.0f);
            doobers.EnableDooberSize = true;
        }
        if (item.key.Equals("key"))
        {
            // Spawns one doober per multiplier step, each worth item.num, and logs the total; the
            // multiplier then resets to 1.
            int totleDoobereCount = item.num * MagicCardDouble;
            for (int i = 0; i < MagicCardDouble; i++)
            {
                Vector3 offset = new Vector3(UnityEngine.Random.Range(-50, 50) * 0.01f, UnityEngine.Random.Range(-50, 50) * 0.01f, -1.0f);
                SVDoober doober = SVUIManager.Instance.CreateDooberForResource("key", item.num, offset, 0f, i, false).GetComponent<SVDoober>();
                doober.transform.position = offset;
                doober.PauseTime = 1.0f;
                doober.DisperseOnMap = false;
                doober.TextColor = new Color(1.0f, 1.0f, 1.0f);
                doober.EnableDooberSize = true;
            }
            GameCenter.Instance.SendConsumeTypeLog(118, 0, totleDoobereCount, 53, -9999); //翻牌
            MagicCardDouble = 1;
            HideParticleSystem();
        }
        else if (item.key.Equals("coin"))
        {
            // For example, 50 coins at multiplier 3 gives three doobers of 50 and logs 150.
            int totleDoobereCount = item.num * MagicCardDouble;
            for (int i = 0; i < MagicCardDouble; i++)
            {
                Vector3 offset = new Vector3(UnityEngine.Random.Range(-50, 50) * 0.01f, UnityEngine.Random.Range(-50, 50) * 0.01f, -1.0f);
                SVDoober doober = SVUIManager.Instance.CreateDooberForResource("coin", item.num, offset, 0f, i, false).GetComponent<SVDoober>();
                doober.transform.position = offset;
                doober.PauseTime = 1.0f;
                doober.DisperseOnMap = false;
                doober.TextColor = new Color(1.0f, 1.0f, 1.0f);
                doober.EnableDooberSize = true;
            }
            GameCenter.Instance.SendConsumeTypeLog(118, totleDoobereCount, 0, 53, -9999); //翻牌
            MagicCardDouble = 1;
            HideParticleSystem();
        }
        else if (item.key.Equals("double"))
        {
            // Double cards stack by addition: x2 followed by x3 gives 5, not 6. The first one
            // replaces the neutral 1.
            if (MagicCardDouble == 1)
            {
                MagicCardDouble = item.num;
            }
            else
            {
                MagicCardDouble += item.num;
            }

            // Until the guide has been shown once, the coroutine blocks input while the multiplier
            // message is up.
            if (PlayerPrefs.GetInt("MagicCardGuide") == 0)
            {
                StartCoroutine("ShowFirstDoubleMessage", item.num);
            }
        }

        // Next normal price: 2 after the first flip, 4 after the second, 8 after the third.
        MagicCardCostAmount = (int) (Mathf.Pow(2, MagicCardSetp));

        // The title shows the pending multiplier only while it is above 1.
        if (MagicCardDouble == 1)
        {
            TitleGroup.SetActive(false);
        }
        else
        {
            TitleGroup.SetActive(true);
            TitleLabel.text = "下次翻牌奖励X" + MagicCardDouble;
        }

        return item;
    }

    public void OnTouch()
    {
        FTUENotifDialog.HideDialog();
    }

    /// <summary>
    /// Holds IsGuideMode for about four seconds, two before opening the hero message and two after
    /// it. It then stores the MagicCardGuide flag, so the guide runs once.
    /// </summary>
    private IEnumerator ShowFirstDoubleMessage(int num)
    {
        IsGuideMode = true;

        yield return new WaitForSeconds(2.0f);

        var replacements = new Dictionary<string, object>();
        replacements.Add("num", num);
        // MagicCardHeroMessage closes itself three seconds after its Start.
        GuideGameObject = SVUIManager.Instance.OpenDialog(GuideModeDialog);
        GuideGameObject.GetComponent<MagicCardHeroMessage>().Setup("App", "MagicCardMessage", "guangtouqiang_guide",
            replacements);
        yield return new WaitForSeconds(2f);


        IsGuideMode = false;
        if (PlayerPrefs.GetInt("MagicCardGuide") == 0)
        {
            PlayerPrefs.SetInt("MagicCardGuide", 1);
            PlayerPrefs.Save();
        }
    }

    private void HideParticleSystem()
    {
        foreach (GameObject item in CardObject)
        {
            MagicCardGroupItem CardItem = item.GetComponent<MagicCardGroupItem>();
            CardItem.HideParticleSystem();
        }
    }

    /// <summary>
    /// Opens the confirm dialog with text and a price worked out the same way ShowOneMagicCard
    /// charges. At step 0 a normal card is free and a special card costs 200; later steps cost
    /// 2^step, plus 200 when special. At step 9 it shows the finished text with price 0. The action
    /// is the flip to run on confirmation.
    /// </summary>
    public void ShowConfirmDialog(Action action, bool isSpecial, int SpecialNum)
    {
        // SpecialNum 1 picks one name and any other value the other, in step with the background
        // chosen in MagicCardGroupItem.Setup.
        string obj = (SpecialNum == 1) ? "熊大" : "光头强";
        string s = string.Empty;
        int num;
        if (MagicCardSetp == 0)
        {
            if (isSpecial)
            {
                s = "老板，花费一些现金即可翻开这个奖励[f400f4]（" + obj + "额外奖励200-1000现金）[-]";
                num = 200;
            }
            else
            {
                s = "老板，本次翻牌免费哦";
                num = 0;
            }
        }
        else if (MagicCardSetp == 9)
        {
            s = "翻牌结束";
            num = 0;
        }
        else
        {
            if (isSpecial)
            {
                s = "老板，花费一些现金即可翻开这个奖励[f400f4]（" + obj + "额外奖励200-1000现金）[-]";
                num = (int)Mathf.Pow(2, MagicCardSetp) + 200;
            }
            else
            {
                s = "老板，花费一些现金即可翻开这个奖励";
                num = (int)Mathf.Pow(2, MagicCardSetp);
            }
        }

        SVUIManager.Instance.OpenDialog(ConfirmDialog)
            .GetComponent<MagicCardConfirmDialog>()
            .Setup(s, num.ToString(), action);
    }

    public MagicCardDialog() {
    }

    /// <summary>
    /// Closes at once when MagicCardSetp is 9. Before that it asks the player to confirm giving up,
    /// and the second choice runs open-all instead. Ignored in guide mode and while an open-all
    /// reveal is unfinished.
    /// </summary>
    public void OnCloseButtonClick()
    {
        if (IsGuideMode)
        {
            return;
        }
        if (getAllReward && MagicCardSetp != 9)
        {
            return;
        }

        if (MagicCardSetp == 9)
        {
            SVUIManager.Instance.CloseDialog(gameObject);
            SVEngineNotifications.RaiseOpenGameCenter();
        }
        else
        {
            SVUIManager.Instance.OpenDialog(MagicCardCloseConfirmDialog).GetComponent<MagicCardCloseConfirmDialog>()
                .Setup(
                    "退出界面会放弃这局翻牌，剩下的奖励就无法获得了，您确认放弃么？", " 狠心放弃",
                    () =>
                    {
                        SVUIManager.Instance.CloseDialog(gameObject);
                        SVEngineNotifications.RaiseOpenGameCenter();
                    },
                    () => { OnOpenAllButtonClick(); }
                );
        }
    }

    /// <summary>
    /// Pays a flat 458 keys and starts the timed reveal in Update. It needs validTime above 0 and
    /// PlayState; in ShowState it only ends the preview. It does nothing in guide mode, after
    /// open-all has started or once MagicCardSetp is 9.
    /// </summary>
    public void OnOpenAllButtonClick()
    {
        if (IsGuideMode)
        {
            return;
        }
        if (getAllReward)
        {
            return;
        }

        if (MagicCardSetp == 9)
        {
            return;
        }


        if (validTime > 0)
        {
            if (MagicCardDialogState == MagicCardDialogState.PlayState)
            {
                int needKey = 458;
                if (InventoryHelper.Currency.GetCount(MagicCardCostType) >= needKey)
                {
                    InventoryHelper.DeductRequirements(new Dictionary<string, int> {{MagicCardCostType, needKey}},
                        InventoryHelper.Currency, "MagicCardRemove");
                }
                else
                {
                    Action PaymentSecondComfirmClick = delegate
                    {
                        Action callback = delegate
                        {
                            for (int i = 0;i<IAPManager_New.Instance.StoreCurrencyList.Count;i++){
                                StoreCurrency temp = IAPManager_New.Instance.StoreCurrencyList[i];
                                if (temp.id == 8)
                                {
                                    curr = temp;
                                    break;
                                }
                            }


                            foreach (var item in curr.items) {
                                Vector3 offset = new Vector3(UnityEngine.Random.Range(-50, 50) * 0.01f, UnityEngine.Random.Range(-50, 50) * 0.01f, -1.0f);
                                SVDoober doober = SVUIManager.Instance.CreateDooberForResource(item.key, item.amount, offset).GetComponent<SVDoober>();
                                doober.transform.position = offset;
                                doober.PauseTime = 1.0f;
                                doober.DisperseOnMap = false;
                                doober.TextColor = new Color(1.0f, 1.0f, 1.0f);
                                doober.EnableDooberSize = true;
                                doober.DefaultPaticleName = "Doober_Sparkle_01";
                                doober.addInventory = false;
                                InventoryHelper.Currency.Add (item.key, item.amount, "shopItemGrid", false);
                                // After crediting, it calls this handler again so the purchase is
                                // retried with the new keys.
                                OnOpenAllButtonClick ();
                            }
                        };
                        PaymentUnityManager.PaymentCallback = callback;
                        PaymentSDK.getInstance.doCharge(15, 53);
                    };
                    if (PaymentSDK.getInstance.IsCP()){       
                        PaymentSDK.getInstance.PaymentSecondComfirm(4 ,"是否花费28元购买480现金？",string.Empty,PaymentSecondComfirmClick);
                    }
                    else {
                        PaymentSecondComfirmClick ();
                    }
                    return;
                }
                // The keys were deducted above; Update drives the reveal itself.
                GetAllReward();
            }
            else if (MagicCardDialogState == MagicCardDialogState.ShowState)
            {
                HideMagicCardView();
            }
        }
        else
        {
            ToasterHelper.ShowInfoToaster("翻牌次数已达上限", 1.5f);
        }
    }

    /// <summary>
    /// Set only by GetAllReward and never cleared here; Update reveals cards while it is true, and
    /// several handlers treat it as a lock.
    /// </summary>
    [HideInInspector] public bool getAllReward;

    /// <summary>
    /// Next moment Update may reveal a card. Its default is DateTime.MinValue, so the first reveal
    /// comes on the next frame.
    /// </summary>
    private System.DateTime cdTime;

    public void GetAllReward()
    {
        getAllReward = true;
    }

    public void Update()
    {
        // Once a second, reveals the first slot not yet selected, with no key charge and no
        // special bonus, then stops scanning. A refused flip still uses up that second, and the
        // same slot is tried again on the next tick.
        if (getAllReward && (cdTime < System.DateTime.Now))
        {
            cdTime = System.DateTime.Now.AddSeconds(1);
            for (int i = 0; i < CardObject.Length; i++)
            {
                if (!CardObject[i].GetComponent<MagicCardGroupItem>().isSelect)
                {
                    if (CardObject[i].GetComponent<MagicCardGroupItem>().UpdateContent(false, false))
                    {
                        CardObject[i].GetComponent<MagicCardGroupItem>().isSelect = true;
                        CardObject[i].GetComponent<MagicCardGroupItem>().CardAnimation.Play();
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Stops the engine from closing the dialog, so the back button goes through the same
    /// confirmation as the close button.
    /// </summary>
    public void OnHardwareBackButtonPressed(ref BackButtonFlags flags)
    {
        flags.CloseDialogInEngine = false;
        OnCloseButtonClick();
    }

    /// <summary>
    /// Counts opens per local calendar day. If the stored date matches today the count goes up by
    /// one; any other date restarts it at 1. Each call writes PlayerPrefs, so each Start counts as
    /// one open.
    /// </summary>
    public int CardTimesControl()
    {
        int validTimeTemp = PlayerPrefs.GetInt("MagicCardAmount");
        string lastTimeTemp = PlayerPrefs.GetString("MagicCardLastTime");
        string curTime = System.DateTime.Now.ToString("yyyy-MM-dd");
        if (curTime == lastTimeTemp)
        {
            validTimeTemp++;
            PlayerPrefs.SetInt("MagicCardAmount", validTimeTemp);
            PlayerPrefs.SetString("MagicCardLastTime", curTime);
            PlayerPrefs.Save();
        }
        else
        {
            validTimeTemp = 1;
            PlayerPrefs.SetInt("MagicCardAmount", validTimeTemp);
            PlayerPrefs.SetString("MagicCardLastTime", curTime);
            PlayerPrefs.Save();
        }
        return validTimeTemp;
    }
}
