/*
 * Shelf upgrade dialog that compares a shelf's current level with the next one. Init shows the
 * shelf's upgrade cost, instantiates the kind-specific card prefab under both left and right, and
 * passes the two cards to Show. Show fills the left card with current-level data and the right
 * card with next-level data from MarketConfManager. Start locks input and marks the cost free
 * during the on-rails FTUE and disperses the market HUD; OnDestroy restores the HUD only when no
 * dialog is left open. Confirm and cancel just forward to the onOk and onCancle delegates, when
 * they are set.
 */
using UnityEngine;
using LTComm;


public class MarketUpgradepanel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no panel exists; OnDestroy
    /// clears it without checking which panel it points to.
    /// </summary>
    public static MarketUpgradepanel Instance;
    /// <summary>
    /// Init picks one of these five prefabs by shelf kind and instantiates it on both sides.
    /// </summary>
    public MarketUpgradeItem bingxiang_upgradePrefab;
    public MarketUpgradeItem binggui_upgradePrefab;
    public MarketUpgradeItem lingshi_upgradePrefab;
    public MarketUpgradeItem riyongpin_upgradePrefab;
    public MarketUpgradeItem shuiguo_upgradePrefab;

    public MarketShelf cur_shelf;


    public Transform left;
    public Transform right;

    public UILabel needCost;
    public GameObject FtueBiaoshi;        // 新手期间标识

    public UISprite needCostSprite;

    public System.Action onOk;
    public System.Action onCancle;

    public void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // 新手期间只有一次机会，不能点击返回和显示提示
        if (FTUEManager.IsOnRails())
        {
            // The scrim's BoxCollider and every Collider found under this panel are disabled, so
            // no tap reaches the dialog; GetComponentsInChildren skips inactive children by
            // default.
            var box = GetComponent<SVDialog>().dialogScrim.GetComponent<BoxCollider>();
            box.enabled = false;
            var arrColliders = GetComponentsInChildren<Collider>();
            foreach(var coll in arrColliders){ coll.enabled = false; }

            FtueBiaoshi.SetActive(true);
            needCost.text = LanguageConfManager.Instance.GetLanguageStrByKey("Free for this time");
        }


        //货架升级面板打开后隐藏HUD
        MarketHudTween.RaiseTween(HUDTweenType.disperse);
        //显示DOMOB广告
        GMGSDKAssist.ShowCommonDomobVideo(5);
    }

    void OnDestroy()
    {
        Instance = null;
        // The HUD comes back only when SVUIManager reports no open dialog, so closing this panel
        // over another dialog leaves the HUD dispersed.
        if (!SVUIManager.Instance.AnyOpenDialogs())
        {
            MarketHudTween.RaiseReset(HUDTweenType.disperse);
        }
    }

    void OnConfirm()
    {
        if (onOk != null)
        {
            onOk();    
        }
    }

    void OnCancle()
    {
        if (onCancle != null)
        {
            onCancle();
        }
    }

    public void Init(MarketShelf shelf)
    {
        this.cur_shelf = shelf;

        // upgradeCostItem is split on '|' into kind and amount, e.g. "coin|500" shows 500 and
        // leaves the sprite unchanged, while any other kind shows the amount with the "key"
        // sprite. A value with fewer than two parts throws.
        var money = cur_shelf.shelfConf.upgradeCostItem.Split('|');
        if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
        {
            if (money[0].Equals("coin"))
                needCost.text = string.Format("{0}", money[1]);
            else
            {
                needCost.text = string.Format("{0}", money[1]);
                needCostSprite.spriteName = "key";
            }
        }
        else
        {
            if (money[0].Equals("coin"))
                needCost.text = string.Format("{0}", money[1]);
            else
            {
                needCost.text = string.Format("{0}", money[1]);
                needCostSprite.spriteName = "key";
            }
        }



        // A shelf kind outside these five leaves both cards null, and Show then throws on its
        // first line.
        MarketUpgradeItem _left = null;
        MarketUpgradeItem _right = null;

        if (shelf.Kind == MarketShelfType.Drink)
        {
            _left = NGUITools.AddChild(left.gameObject, bingxiang_upgradePrefab.gameObject).GetComponent<MarketUpgradeItem>();
            _right = NGUITools.AddChild(right.gameObject, bingxiang_upgradePrefab.gameObject).GetComponent<MarketUpgradeItem>();
        }
        if (shelf.Kind == MarketShelfType.Freezer)
        {
            _left = NGUITools.AddChild(left.gameObject, binggui_upgradePrefab.gameObject).GetComponent<MarketUpgradeItem>();
            _right = NGUITools.AddChild(right.gameObject, binggui_upgradePrefab.gameObject).GetComponent<MarketUpgradeItem>();
        }
        if (shelf.Kind == MarketShelfType.SackFood)
        {
            _left = NGUITools.AddChild(left.gameObject, lingshi_upgradePrefab.gameObject).GetComponent<MarketUpgradeItem>();
            _right = NGUITools.AddChild(right.gameObject, lingshi_upgradePrefab.gameObject).GetComponent<MarketUpgradeItem>();
        }

        if (shelf.Kind == MarketShelfType.DailyUse)
        {
            _left = NGUITools.AddChild(left.gameObject, riyongpin_upgradePrefab.gameObject).GetComponent<MarketUpgradeItem>();
            _right = NGUITools.AddChild(right.gameObject, riyongpin_upgradePrefab.gameObject).GetComponent<MarketUpgradeItem>();
        }
        if (shelf.Kind == MarketShelfType.Fruits)
        {
            _left = NGUITools.AddChild(left.gameObject, shuiguo_upgradePrefab.gameObject).GetComponent<MarketUpgradeItem>();
            _right = NGUITools.AddChild(right.gameObject, shuiguo_upgradePrefab.gameObject).GetComponent<MarketUpgradeItem>();
        }

        Show(cur_shelf.Kind, _left, _right);
    }

    /// <summary>
    /// The left card shows the current level and the right card the next. Icon names are the level
    /// number plus "b" for Freezer or "a" otherwise, so a level 2 freezer shows "2b" and "3b". The
    /// next level's restock count comes from MarketConfManager, which must hold data for that
    /// level, and the right card's labels are tinted cyan.
    /// </summary>
    void Show(MarketShelfType shlefKind, MarketUpgradeItem _left, MarketUpgradeItem _right)
    {
        _left.unLevelParent.SetActive(true);
        _left.upLevelParent.SetActive(false);
        _right.unLevelParent.SetActive(false);
        _right.upLevelParent.SetActive(true);


        string tempFile = (int)cur_shelf.shelfOffer.level + (shlefKind == MarketShelfType.Freezer ? "b" : "a");
        _left.unLevelIcon.SetSprite(tempFile);

        _left.levelLabel.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZLevel"), (int)cur_shelf.shelfOffer.level);
        _left.restockNumLabel.text = cur_shelf.shelfConf.restockNum.ToString();


        int upLevel = (int)cur_shelf.shelfOffer.level + 1;
        tempFile = upLevel + (shlefKind == MarketShelfType.Freezer ? "b" : "a");

        _right.upLevelIcon.SetSprite(tempFile);
        _right.levelLabel.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZLevel"), upLevel);
        Color upLableColor = new Color(0f, 241 / 255f, 241 / 255f, 1f);
        _right.levelLabel.color = upLableColor;

        var shelf = MarketConfManager.instance.GetShelfLevelDataByIdLevel(cur_shelf.shelfId, upLevel);

        _right.restockNumLabel.text = shelf.restockNum.ToString();
        _right.restockNumLabel.color = upLableColor;

        // The name label's localization key is "LevleUp_" plus the enum name, e.g.
        // "LevleUp_Drink"; a label without LanguageLocalization keeps its text.
        if (_left.shelfNameLabel.GetComponent<LanguageLocalization>() != null)
        {
            _left.shelfNameLabel.GetComponent<LanguageLocalization>().key = "LevleUp_" + shlefKind.ToString();
        }
        if (_right.shelfNameLabel.GetComponent<LanguageLocalization>() != null)
        {
            _right.shelfNameLabel.GetComponent<LanguageLocalization>().key = "LevleUp_" + shlefKind.ToString();
        }
    }
}
