/*
 * Defines welfare gift records parsed from XML, their reward item lists, and the dialog that shows
 * and sells one gift. WelfareGift, GrowUpReward and AwardItem are built by their Load methods from
 * node attributes, and their item lists come from GiftItem.LoadList. Purchase and claim state is
 * not kept in fields but in PlayerPrefs keys suffixed with the gift id, so every object with the
 * same id sees the same state. WelfareGiftPackageDialog.SetUp must run first: it stores the gift
 * and its AwardItem, and then the button handlers start a charge or a daily claim, grant items
 * through giftRewards and redraw through UpdateMessage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WelfareGift
{
    public int id;
    public string name;
    public string desc;
    public int type;
    public float scale;
    public bool isGroup;
    /// <summary>
    /// Selects the month-card rules: bought state comes from the days remaining, and rewards can be
    /// claimed once per server day.
    /// </summary>
    public bool isMonth;

    /// <summary>
    /// Purchase state read from PlayerPrefs. A month card counts as bought only while LeftDays is
    /// above zero, so it lapses by itself. Any other gift counts as bought as soon as an end date
    /// has been stored for its id, and it stays bought from then on.
    /// </summary>
    public bool IsBuyed
    {
        get
        {
            if (isMonth)
            {
                return LeftDays > 0;
            }
            else
            {
                var dayEnd = PlayerPrefs.GetString("MonthCard_LeftDay_End" + id, string.Empty);
                return !dayEnd.Equals(string.Empty);
            }
        }
        // Only true is acted on. It stores the server date 30 days ahead, date only, and saves at
        // once. Assigning true again moves the end date to 30 days from today, and assigning false
        // leaves the stored value as it was.
        set
        {
            if (value)
            {
                PlayerPrefs.SetString("MonthCard_LeftDay_End" + id, SVTime.getServerTime().AddDays(30).ToString("yyyy-MM-dd"));
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// Server date, as yyyyMMdd, of the last month-card claim. A key that was never written reads
    /// back as an empty string, which differs from any formatted date.
    /// </summary>
    public string PrevRewardsDate
    {
        get{
            return PlayerPrefs.GetString("Prev_MonthCard_Rewards_Date" + id);
        }
        set{
            PlayerPrefs.SetString("Prev_MonthCard_Rewards_Date"+id,value);
            PlayerPrefs.Save();
        }
    }
    //今天是否能领取
    public bool CollectToday()
    {
        // This uses the same format as the value written to PrevRewardsDate, so the string compare
        // is a same-day test. For example, a claim stored earlier today makes this false until the
        // server date changes.
        var dayNow = SVTime.getServerTime().ToString("yyyyMMdd");
        if (IsBuyed)
        {
            if(!dayNow.Equals(PrevRewardsDate))
            {
               return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Whole days from today's server date at midnight to the stored end date. A purchase today
    /// stores today plus 30, so this gives 30 today, 29 tomorrow and 0 on the end date, when a
    /// month card stops counting as bought. After that the value goes negative.
    /// </summary>
    public int LeftDays
    {
        get
        {
            var dayEnd = PlayerPrefs.GetString("MonthCard_LeftDay_End" + id, string.Empty);
            var dt = SVTime.Epoch;
            // A missing or unparseable end date yields 0, which a month card reads as not bought.
            if (DateTime.TryParse(dayEnd,out dt))
            {
                var time = dt - SVTime.getServerTime().Date;
                // Both sides are midnight values, so TotalDays is whole and the cast drops
                // nothing.
                return (int)time.TotalDays;
            }
            else
            {
                return 0;
            }
        }
    }
    /// <summary>
    /// Builds a gift from the node's attributes. isGroup and isMonth are true only for the value 1,
    /// and scale is parsed with the invariant culture so a decimal point reads the same under any
    /// device locale.
    /// </summary>
    public static WelfareGift Load(XMLNode node)
    {
        return new WelfareGift()
        {
            id = Convert.ToInt32(node.GetValue("@id")),
            name = node.GetValue("@name"),
            desc = node.GetValue("@desc"),
            type = Convert.ToInt32(node.GetValue("@type")),
            scale = float.Parse(node.GetValue("@scale"), System.Globalization.CultureInfo.InvariantCulture),
            isGroup = Convert.ToInt32(node.GetValue("@isGroup")) == 1,
            isMonth = Convert.ToInt32(node.GetValue("@isMonth")) == 1,
        };
    }


    //物品数据结构
    public class GiftItem
    {
        public int amount;
        public string key = string.Empty;
        /// <summary>
        /// Icon name taken from the third field of the item string. It stays empty unless that
        /// field is given or Icon fills it lazily.
        /// </summary>
        string icon = string.Empty;
        /// <summary>
        /// Parses "key,amount[,icon]"; for example "abc,5" gives key abc, amount 5 and no icon. The
        /// string needs at least two comma fields because the second is indexed directly, and any
        /// fields after the third are ignored.
        /// </summary>
        public GiftItem(string str)
        {
            string[] spStrs = str.Split(','); 
            var  keyStr = spStrs[0];
            var amountStr = spStrs[1];
            var iconStr = string.Empty;
            if(spStrs.Length >= 3)
            {
                iconStr = spStrs[2];
            }
            key = keyStr;
            // A non-numeric amount leaves amount at 0 instead of throwing.
            int.TryParse(amountStr, out amount);
            this.icon = iconStr;
        }

        /// <summary>
        /// When the string carried no icon, the first read looks the key up as a ProtoInventoryItem
        /// and caches that icon in the field, so later reads skip the lookup.
        /// </summary>
        public string Icon
        {
            get
            {
                if(icon.Equals(string.Empty))
                {
                    icon = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>(key).icon;
                }
                return icon;
            }
        }
        /// <summary>
        /// 获取图片转为float
        /// </summary>
        public float getIconToFloat()
        {
            // This reads the raw field rather than Icon, so no lookup happens here. It returns the
            // third item field as a number, or a cached inventory icon name only if Icon was read
            // before, and 0 whenever the text is not numeric.
            float result = 0f;
            float.TryParse(icon, out result);
            return result;
        }

        /// <summary>
        /// Splits on '|' into one GiftItem per entry; for example "a,1|b,2,c" gives two items, the
        /// second with icon c. A null or empty string gives an empty list rather than null, so
        /// callers can loop over the result directly. Every segment, including one left by a
        /// trailing '|', must hold at least two fields.
        /// </summary>
        public static List<WelfareGift.GiftItem> LoadList(string str)
        {
            var listItems = new List<WelfareGift.GiftItem>();
            if (!string.IsNullOrEmpty(str))
            {
                var strs = str.Split('|');
                foreach (var item in strs)
                {
                    var giftItem = new WelfareGift.GiftItem(item);
                    listItems.Add(giftItem);
                }
            }
            return listItems;
        }
    }
}

/// <summary>
/// One reward set unlocked at a level. Its claimed flag is persisted per id rather than kept in a
/// field.
/// </summary>
public class GrowUpReward
{
    public int id;
    public int level;
    public List<WelfareGift.GiftItem> items;

    /// <summary>
    /// Stored as 1 or 0 under a key built from id and saved immediately. A key that was never
    /// written reads 0, meaning not claimed.
    /// </summary>
    public bool AlreadyGet
    {
        get{
            return PlayerPrefs.GetInt("growUp_Gift_" + id) == 1;
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("growUp_Gift_" + id, 1);
            }
            else
            {
                PlayerPrefs.SetInt("growUp_Gift_" + id, 0);
            }
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// An empty items attribute gives an empty list through LoadList.
    /// </summary>
    public static GrowUpReward Load(XMLNode node)
    {
        return new GrowUpReward()
        {
            id = Convert.ToInt32(node.GetValue("@id")),
            level = Convert.ToInt32(node.GetValue("@level")),
            items = WelfareGift.GiftItem.LoadList(node.GetValue("@items")),
        };
    }
}

/// <summary>
/// Prices and reward lists for one purchasable package. nowItmes are granted on payment, nextItems
/// on each daily month-card claim, and PayId is the product id passed to the charge call.
/// </summary>
public class AwardItem
{
    public int id;
    public int giftId;
    public List<WelfareGift.GiftItem> nowItmes;
    public List<WelfareGift.GiftItem> nextItems;
    public int PayId;
    public int PayPrice;
    /// <summary>
    /// These price fields are picked by platform and game language when a buy label is written.
    /// They are parsed with the invariant culture like scale.
    /// </summary>
    public float PayEn_USPrise;
    public float PayEn_UKPrise;
    public float PayEn_UKPrise_US;
    public float PayEn_UKPrise_JPN;
    public float PayEn_UKPrise_KOR;
    public static AwardItem Load(XMLNode node)
    {
        return new AwardItem()
        {
            id = Convert.ToInt32(node.GetValue("@id")),
            giftId = Convert.ToInt32(node.GetValue("@giftId")),
            nowItmes = WelfareGift.GiftItem.LoadList(node.GetValue("@nowItmes")),
            nextItems = WelfareGift.GiftItem.LoadList(node.GetValue("@nextItems")),
            PayId = Convert.ToInt32(node.GetValue("@PayId")),
            PayPrice = Convert.ToInt32(node.GetValue("@PayPrice")),
            PayEn_USPrise = Convert.ToSingle(node.GetValue("@PayEn_USPrise"), System.Globalization.CultureInfo.InvariantCulture),
            PayEn_UKPrise = Convert.ToSingle(node.GetValue("@PayEn_UKPrise"), System.Globalization.CultureInfo.InvariantCulture),
            PayEn_UKPrise_US = Convert.ToSingle(node.GetValue("@PayEn_UKPrise_US"), System.Globalization.CultureInfo.InvariantCulture),
            PayEn_UKPrise_JPN = Convert.ToSingle(node.GetValue("@PayEn_UKPrise_JPN"), System.Globalization.CultureInfo.InvariantCulture),
            PayEn_UKPrise_KOR = Convert.ToSingle(node.GetValue("@PayEn_UKPrise_KOR"), System.Globalization.CultureInfo.InvariantCulture),
        };
    }
}

/// <summary>
/// Drives one gift panel. SetUp must be called before any click or video handler, since each of
/// them reads the _WelfareGift and _rwdItem that SetUp stores.
/// </summary>
public class WelfareGiftPackageDialog : MonoBehaviour
{
    private WelfareGift _WelfareGift;
    private WelfareGiftType _giftType;
    private WelfareDialog_GiftPackage _parent;
    private GiftLayout _giftLayout;
    /// <summary>
    /// Granted when a payment completes.
    /// </summary>
    private List<WelfareGift.GiftItem> _listGiftItemsNow;
    /// <summary>
    /// Granted on a month card's daily claim.
    /// </summary>
    private List<WelfareGift.GiftItem> _listGiftItemNext;

    public UILabel gift_title_label;
    public UILabel gift_desc_label;
    public UILabel btn_buy_label;
    public UILabel btn_alreadyGet_label;
    public UILabel[] prve_price_label;
    public UILabel cur_price_label;
    public UILabel leftDays_label;


    public GameObject buy_obj;
    public GameObject buyed_obj;
    public GameObject unbuyed_obj;
    public GameObject alreadyGet_obj;
    public GameObject tejia_obj;
    public GameObject leftDays_obj;

    public GameObject Horizon_cell;
    public GameObject Horizon_cell_root;
    private AwardItem _rwdItem;
    /// <summary>
    /// These events are static, so a subscriber hears payments from every dialog instance and must
    /// unsubscribe when it is destroyed, as WelfareGrowUpDialog does.
    /// </summary>
    public static System.Action<WelfareGift> OnGiftPayEvent;
    public static System.Action<WelfareGift> OnCollectEvent;
    public Transform OverrideFlyFromPos;

    public GameObject TitleBlock;
    public GameObject BtnVideo;
    public GameObject BtnVideo_AlreadyGet;
    public GameObject AwardsBlock;
    public UISlider VideoProgress;
    public UILabel lblVideoProgress;


    /// <summary>
    /// Stores the gift and its AwardItem, then fills the panel by layout. Center redraws through
    /// UpdateMessage. Top shows purchase state only for Chengzhang and Cangku. Horzion writes the
    /// base price and builds one cell per nowItmes entry. A null gift returns before anything is
    /// stored.
    /// </summary>
    public void SetUp(WelfareGift WelfareGift,WelfareGiftType type,WelfareDialog_GiftPackage parent,GiftLayout layout = GiftLayout.Center,AwardItem awardItems = null)
    {
        if (WelfareGift == null) return;

        _rwdItem = awardItems;
        _WelfareGift = WelfareGift;
        _giftType = type;
        _parent = parent;
        _giftLayout = layout;
        _listGiftItemsNow = awardItems.nowItmes;
        _listGiftItemNext = awardItems.nextItems;
        switch (_giftLayout)
        {
            case GiftLayout.Center:
                UpdateMessage();
                LanguageConfManager.Instance.GetLanguageStrByKey(_WelfareGift.name);
                gift_desc_label.text = _WelfareGift.desc;
                break;
            case GiftLayout.Top:
                if (gift_title_label != null) gift_title_label.text = LanguageConfManager.Instance.GetLanguageStrByKey(_WelfareGift.name);
                if (gift_desc_label != null) gift_desc_label.text = _WelfareGift.desc;
                if (_giftType == WelfareGiftType.Chengzhang || _giftType == WelfareGiftType.Cangku)
                {
                    if (!_WelfareGift.IsBuyed)
                    {
                        buy_obj.SetActive(true);
                        if (buyed_obj != null) buyed_obj.SetActive(false);
                        if (unbuyed_obj != null) unbuyed_obj.SetActive(true);
                        if (btn_buy_label != null)
                        {
                            // Sets the formatted label's template to a bare placeholder before the
                            // price text is written.
                            if (btn_buy_label is UILabel_Formated)
                            {
                                (btn_buy_label as UILabel_Formated).TextFormat = "{0}";
                            }
                            // This price rule is repeated in both UpdateMessage branches, so keep
                            // the three copies in step. On the Windows editor, or on Android with
                            // the isGoogle flag set, the game language picks one of four price
                            // fields and symbols; for example, Korean shows ₩ with
                            // PayEn_UKPrise_KOR. Elsewhere, Chinese shows PayPrice with a Chinese
                            // purchase suffix, and every other language shows PayEn_USPrise in
                            // dollars.
                            if ((Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.Android) && GoogleSymble.isGoogle)
                            {
                                if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
                                {
                                    btn_buy_label.text = "¥ " + _rwdItem.PayEn_UKPrise;
                                }
                                else if (GameCenter.Instance.GameLanguage == SystemLanguage.Japanese)
                                {
                                    btn_buy_label.text = "¥ " + _rwdItem.PayEn_UKPrise_JPN;
                                }
                                else if (GameCenter.Instance.GameLanguage == SystemLanguage.Korean)
                                {
                                    btn_buy_label.text = "₩ " + _rwdItem.PayEn_UKPrise_KOR;
                                }
                                else
                                {
                                    btn_buy_label.text = "$ " + _rwdItem.PayEn_UKPrise_US;
                                }
                            }
                            else if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
                            {
                                btn_buy_label.text = string.Format("{0}元购买", _rwdItem.PayPrice);
                            }
                            else
                            {
                                btn_buy_label.text = string.Format("${0}", _rwdItem.PayEn_USPrise);
                            }
                        }
                        if (alreadyGet_obj != null) alreadyGet_obj.SetActive(false);
                    }
                    else
                    {
                        buy_obj.SetActive(false);
                        if (buyed_obj != null) buyed_obj.SetActive(true);
                        if (unbuyed_obj != null) unbuyed_obj.SetActive(false);
                        if (alreadyGet_obj != null) alreadyGet_obj.SetActive(true);
                        if (btn_alreadyGet_label != null) btn_alreadyGet_label.text = LanguageConfManager.Instance.GetLanguageStrByKey("WAlready purchased");
                    }
                }
                else if (_giftType == WelfareGiftType.Jingxuan)
                {
                    buy_obj.SetActive(true);
                }
                else
                {
                    buy_obj.SetActive(false);
                    alreadyGet_obj.SetActive(false);
                }
                break;
            case GiftLayout.Horzion:
                if (btn_buy_label is UILabel_Formated)
                {
                    (btn_buy_label as UILabel_Formated).TextFormat = "{0}";
                }
                // Horzion skips the platform price table and uses only PayPrice or PayEn_USPrise.
                if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
                {
                    btn_buy_label.text = string.Format("{0}元购买", _rwdItem.PayPrice);
                }
                else
                {
                    btn_buy_label.text = string.Format("${0}", _rwdItem.PayEn_USPrise);
                }
                CreateHorizonItems();
                break;
            default:
                break;
        }
    }

    #region NewWelfareScene events
    

    /// <summary>
    /// A bought month card whose claim for today is still open takes the claim path: it stamps
    /// today's date, fires OnCollectEvent and grants nextItems without charging. Every other case,
    /// including any non-month gift, falls through to logging and starting a charge for PayId.
    /// </summary>
    void OnConfirmClick()
    {
        if(_WelfareGift.isMonth)
        {
            var hasBuy = _WelfareGift.IsBuyed;
            var todayCanCollect = _WelfareGift.CollectToday();
            if(hasBuy && todayCanCollect)
            {
                if(!_WelfareGift.IsBuyed)
                {
                    _WelfareGift.IsBuyed = true;
                }
                if(_WelfareGift.CollectToday())
                {
                    // Stamping the date before granting makes CollectToday false, so the
                    // UpdateMessage call inside giftRewards already draws the claimed state.
                    _WelfareGift.PrevRewardsDate = SVTime.getServerTime().ToString("yyyyMMdd");
                }
                if (OnCollectEvent != null)
                {
                    OnCollectEvent(_WelfareGift);
                }
                giftRewards(false);
                return;
            }
        }
        GameCenter.Instance.SendPageTypeLog(2, 24.ToString(), "礼包购买type=" + _rwdItem.giftId + "&id=" + _rwdItem.id, string.Empty);
        // The callback is registered before the charge is requested. It is a single static slot,
        // so the dialog that clicked last owns it.
        PaymentUnityManager.PaymentCallback = OnPayMentGiftCallBack;
        PaymentSDK.getInstance.doCharge(_rwdItem.PayId, 1);
    }

    /// <summary>
    /// Payment callback, also called by VideoSuccess on the tenth video. An inactive month card
    /// first gets a 30-day end date, so the UpdateMessage inside giftRewards sees it as bought; an
    /// active card keeps its current end date. Then nowItmes are granted, listeners are told, and
    /// the purchase is reported with pay id, price and channel.
    /// </summary>
    void OnPayMentGiftCallBack()
    {
        if(_WelfareGift.isMonth)
        {
            if(!_WelfareGift.IsBuyed)
            {
                _WelfareGift.IsBuyed = true;
            }
        }
        giftRewards(true);
        if (OnGiftPayEvent != null)
        {
            OnGiftPayEvent(_WelfareGift);
        }
        SVEngineNotifications.RaiseAlertManagerUpdate();
        AlnoLor.FmRequest.Send(723351u, "sfs", _rwdItem.PayId.ToString(), _rwdItem.PayPrice, GameCenter.ChannelId);
    }

    /// <summary>
    /// Turns the chosen list into MarketRewards, using nowItmes for true and nextItems for false.
    /// An empty list skips the popup but the method still saves and redraws.
    /// </summary>
    void giftRewards(bool rewardsBuying)
    {
        var giftItems = rewardsBuying ? _listGiftItemsNow : _listGiftItemNext;
        var len = giftItems.Count;
        if (len > 0)
        {
            var items = new List<MarketReward>();
            for (int i = 0; i < giftItems.Count; i++)
            {
                items.Add(new MarketReward(giftItems[i].key, giftItems[i].amount, false));
            }
            MarketRewardsManager.Instance.ShowRewards(items);
        }

        var loc = Vector3.zero;
        if (OverrideFlyFromPos != null)
        {
            loc = OverrideFlyFromPos.position;
        }

        //收入保存
        SVGameManager.Instance.SaveUserBlob();//保存

        // Month cards redraw here to show the new claimed or bought state and the days left.
        if(_WelfareGift.isMonth)
        {
            UpdateMessage();
        }
        // These types are one-time purchases. Setting IsBuyed here sticks for good on a non-month
        // gift, and the panel switches to the purchased state. For Chengzhang, this is the flag
        // that WelfareGrowUpDialog reads before it allows level rewards to be collected.
        if (_giftType == WelfareGiftType.Chengzhang || _giftType == WelfareGiftType.Xinshou||_giftType == WelfareGiftType.Meigui)
        {
            _WelfareGift.IsBuyed = true;
            buy_obj.SetActive(false);
            alreadyGet_obj.SetActive(true);
            btn_alreadyGet_label.text = LanguageConfManager.Instance.GetLanguageStrByKey("WAlready purchased");
        }
    }

    /// <summary>
    /// Redraws the buttons from persisted state alone, so it can be called again after any claim,
    /// payment or video.
    /// </summary>
    void UpdateMessage()
    {
        if (_WelfareGift.isMonth)
        {

            var hasBuy = _WelfareGift.IsBuyed;
            var todayCanCollect = _WelfareGift.CollectToday();
            var lefeDayNum = _WelfareGift.LeftDays;
            // For a bought card, the buy button becomes the claim button and shows only while
            // today's claim is open; otherwise the already-claimed object shows instead.
            if (hasBuy)
            {
                buy_obj.SetActive(todayCanCollect);
                if (buyed_obj != null) buyed_obj.SetActive(true);
                if (unbuyed_obj != null) unbuyed_obj.SetActive(false);
                alreadyGet_obj.SetActive(!todayCanCollect);
                if (todayCanCollect)
                {
                    btn_buy_label.text = LanguageConfManager.Instance.GetLanguageStrByKey("Claim Now");
                }
                else
                {
                    btn_alreadyGet_label.text = LanguageConfManager.Instance.GetLanguageStrByKey("Already Claim");
                }
                if (leftDays_obj != null) leftDays_obj.SetActive(true);
                // LeftDays fills the {0} slot of the localized text.
                if (leftDays_label != null)leftDays_label.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("WMonth Card Valid for X days"), _WelfareGift.LeftDays);
                
            }
            else
            {
                buy_obj.SetActive(true);
                if (buyed_obj != null) buyed_obj.SetActive(false);
                if (unbuyed_obj != null) unbuyed_obj.SetActive(true);
                alreadyGet_obj.SetActive(false);
                if (btn_buy_label is UILabel_Formated)
                {
                    (btn_buy_label as UILabel_Formated).TextFormat = "{0}";
                }
                if ((Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.Android) && GoogleSymble.isGoogle)
                {
                    if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
                    {
                        btn_buy_label.text = "¥ " + _rwdItem.PayEn_UKPrise;
                    }
                    else if (GameCenter.Instance.GameLanguage == SystemLanguage.Japanese)
                    {
                        btn_buy_label.text = "¥ " + _rwdItem.PayEn_UKPrise_JPN;
                    }
                    else if (GameCenter.Instance.GameLanguage == SystemLanguage.Korean)
                    {
                        btn_buy_label.text = "₩ " + _rwdItem.PayEn_UKPrise_KOR;
                    }
                    else
                    {
                        btn_buy_label.text = "$ " + _rwdItem.PayEn_UKPrise_US;
                    }
                }
                else if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
                {
                    btn_buy_label.text = string.Format("{0}元购买", _rwdItem.PayPrice);
                }
                else
                {
                    btn_buy_label.text = string.Format("${0}", _rwdItem.PayEn_USPrise);
                }
                // Days left stay hidden until the card is bought.
                if (leftDays_obj != null) leftDays_obj.SetActive(false);
            }
        }
        else
        {
            // Video controls start hidden here, and only UpdateXinshouMsg turns them back on.
            if(BtnVideo != null)BtnVideo.SetActive(false);
            if(BtnVideo_AlreadyGet != null)BtnVideo_AlreadyGet.SetActive(false);
            if (VideoProgress != null) VideoProgress.gameObject.SetActive(false);

            // Only Xinshou and Meigui switch to the purchased state here; other non-month types
            // always show a price.
            if ((_giftType == WelfareGiftType.Xinshou || _giftType == WelfareGiftType.Meigui) && _WelfareGift.IsBuyed)
            {
                buy_obj.SetActive(false);
                alreadyGet_obj.SetActive(true);
                btn_alreadyGet_label.text = LanguageConfManager.Instance.GetLanguageStrByKey("WAlready purchased");
            }
            else
            {
                buy_obj.SetActive(true);
                alreadyGet_obj.SetActive(false);
                if (btn_buy_label is UILabel_Formated)
                {
                    (btn_buy_label as UILabel_Formated).TextFormat = "{0}";
                }
                if ((Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.Android) && GoogleSymble.isGoogle)
                {
                    if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
                    {
                        btn_buy_label.text = "¥ " + _rwdItem.PayEn_UKPrise;
                    }
                    else if (GameCenter.Instance.GameLanguage == SystemLanguage.Japanese)
                    {
                        btn_buy_label.text = "¥ " + _rwdItem.PayEn_UKPrise_JPN;
                    }
                    else if (GameCenter.Instance.GameLanguage == SystemLanguage.Korean)
                    {
                        btn_buy_label.text = "₩ " + _rwdItem.PayEn_UKPrise_KOR;
                    }
                    else
                    {
                        btn_buy_label.text = "$ " + _rwdItem.PayEn_UKPrise_US;
                    }
                }
                else if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
                {
                    btn_buy_label.text = string.Format("{0}元购买", _rwdItem.PayPrice);
                }
                else
                {
                    btn_buy_label.text = string.Format("${0}", _rwdItem.PayEn_USPrise);
                }
            }
            // Runs last so that its new-hand layout overrides the buy and purchased objects set
            // above.
            if (_giftType == WelfareGiftType.Xinshou)
            {
                UpdateXinshouMsg();
            }
        }
        
    }

    /// <summary>
    /// Adds one cell per nowItmes entry under Horizon_cell_root, then repositions the UITable so
    /// the new cells are laid out.
    /// </summary>
    void CreateHorizonItems()
    {
        for (int i = 0; i < _listGiftItemsNow.Count; i++)
        {
            var obj = WelfareDialog_GiftPackage.Instance.CreatCell(Horizon_cell, Horizon_cell_root.transform, Vector3.one);
            obj.GetComponent<WelfareHorizoncell>().SetUp(_listGiftItemsNow [i]);
        }
        Horizon_cell_root.GetComponent<UITable>().Reposition();
    }
    void DooberReward(Vector3 loc, string item, int amount, int doorAmount = 1, int index = 0)
    {
        Vector3 flyTo = new Vector3(UnityEngine.Random.Range(-50, 50) * 0.01f, UnityEngine.Random.Range(-50, 50) * 0.01f, -8f); ;
        var doober = SVUIManager.Instance.CreateDooberForResource(item, amount, flyTo, 0, 0).GetComponent<SVDoober>();

        doober.transform.position = flyTo;
        doober.PauseTime = 1f;
        doober.DisperseOnMap = false;
        doober.EnableDooberSize = true;
        doober.DefaultPaticleName = "Doober_Sparkle_01";
        doober.addInventory = false;
        doober.inMarketHud = true;
        doober.sysLanguage = GameCenter.Instance.GameLanguage;
        InventoryHelper.Currency.Add(item, amount, "Gift", false);

        var itemData = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>(item);
        if (itemData == null)
        {
            //不添加进背包
            doober.addInventory = false;
            //从市场插入到仓库，因为该物品不是背包物品，是市场物品，但留了改物品的key，从配置文件里查询
            var goodsData = MarketConfManager.instance.GetGoodDataById(Convert.ToInt32(item));
            if(goodsData != null)
            {
                doober.spriteNames = goodsData.IconForCurrentLanguage();
                doober.customDesc = goodsData.NameForCureentLanguage();
                StoreHouseManager.addToStorage(goodsData, amount);
            }
        }
        
    }

    /// <summary>
    /// Applies only when the MarketHud new-hand flag equals 1. It replaces the buy and purchased
    /// objects with a ten-video progress bar; for example, VideoTimeXS 3 gives slider 0.3 and label
    /// "3 / 10". At 10, the video button gives way to BtnVideo_AlreadyGet.
    /// </summary>
    public void UpdateXinshouMsg()
    {
        var IsNewHand = MarketHud.firebase_newHand.Equals(1);
        if(IsNewHand)
        {
            buy_obj.SetActive(false);
            alreadyGet_obj.SetActive(false);
            TitleBlock.SetActive(false);
            VideoProgress.gameObject.SetActive(true);
            VideoProgress.sliderValue = VideoTimeXS / 10f;
            lblVideoProgress.text = string.Format("{0} / {1}", VideoTimeXS, 10);
            AwardsBlock.transform.localPosition = new Vector3(0f,160f, -20f);
            if(VideoTimeXS < 10)
            {
                BtnVideo.SetActive(true);
                BtnVideo_AlreadyGet.SetActive(false);
            }else{
                BtnVideo.SetActive(false);
                BtnVideo_AlreadyGet.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Count of videos watched, kept under one fixed PlayerPrefs key rather than per gift id, so
    /// every dialog instance shares the same count.
    /// </summary>
    public int VideoTimeXS
    {
        get{
            return PlayerPrefs.GetInt("VideoTimeXs", 0);
        }
        set{
            PlayerPrefs.SetInt("VideoTimeXs",value);
            PlayerPrefs.Save();
        }
    } 
    /// <summary>
    /// Plays a rewarded video through the platform SDK with VideoSuccess as its callback. On
    /// Android nothing happens when shouldHaveVideo is false, and devices with at most 2048 MB of
    /// memory run a garbage collection first. Any other platform, the editor included, counts the
    /// video at once.
    /// </summary>
    void OnVideo()
    {
        if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IOSSDKExction.ShowCommonDomobVideo(-1, VideoSuccess, string.Empty);
        }else if(Application.platform == RuntimePlatform.Android)
        {
            if (GMGSDKAssist.shouldHaveVideo())
            {
                if (SystemInfo.systemMemorySize <= 2048)
                {
                    System.GC.Collect();
                }
                GMGSDKAssist.ShowCommonDomobVideo(-7, VideoSuccess, string.Empty);
            }
        }else{
            VideoSuccess();
        }
    }
    /// <summary>
    /// Counts one video while the total is under 10. The tenth video grants the package through
    /// OnPayMentGiftCallBack, as a payment would, before the redraw; any call after that changes
    /// nothing.
    /// </summary>
    void VideoSuccess()
    {
        if(VideoTimeXS < 10)
        {
            VideoTimeXS ++;
            if(VideoTimeXS == 10)
                OnPayMentGiftCallBack();
            UpdateMessage();
        }
    }
    #endregion

}
