/*
 * Drives one star NPC's card in the star panel. Setup fills it from a config, spawns a preview
 * model and sizes the panel's star camera. UpdateState then picks which of the unlock, free,
 * upgrade, max-level or condition blocks to show. Unlock and upgrade clicks deduct items through
 * the config's ItemCount; on success they update MarketStarNpcManager, save the user blob and
 * refresh the card. Upgrade sets doAni so that Update animates the XP bar toward the manager's new
 * values. The work button checks connectivity and whether the star is already working before it
 * sends a work request.
 */
using System;
using UnityEngine;
using System.Linq;

public class MarketStarNpcPanelCell : MonoBehaviour
{
    public GameObject dialog;
    public GameObject UnlockBlock;
    public GameObject FreeBlock;
    public GameObject UpgradeBlock;
    public GameObject MaxLevelBlock;
    public GameObject NeedConditionBlock;
    public GameObject Button_Work;

    public UILabel LvText;
    public UILabel XpText;
    public UILabel NameText;
    public UILabel PreferItemText;
    public UILabel WaitText;
    public UILabel HeatText;
    public UILabel HeatTextNext;
    public UILabel EnergyText;
    public UILabel FansCount;
    public UILabel FansCountNext;

    public Transform ModelParentNode;
    public GameObject HideOnMax;

    public UISprite xpValue;

    public UISprite UnlockItemSp;
    public UILabel UnlockCountText;

    public UISprite UpgradeItemSp;
    public UILabel UpgradeCountText;

    public UISprite LvSprite;
    public UILabel lvLabel;
    public string LvSpriteFormat = "starNpcRelationshipLvSpFormat";

    public UILabel lvDiyanPrise;


    private MarketStarNpcConf _config;
    [HideInInspector]
    public MarketStarNpcPanel parent;

    public GameObject[] iconObjArr;

    /// <summary>
    /// The displayed level and XP. They lag behind the manager while the upgrade animation runs,
    /// and Update compares them against it.
    /// </summary>
    private int showLv;
    private float showXp;
    private int showXpMax;

    /// <summary>
    /// Set by a successful upgrade and cleared by Update once the display has caught up.
    /// </summary>
    private bool doAni = false;
    /// <summary>
    /// The fraction of the full bar filled per second; 0.3 fills an empty bar in about 3.3 s.
    /// </summary>
    public float AniSpeed = 0.3f;
    public ParticleSystem ParticleEffect;


    /// <summary>
    /// The fill amount of the XP sprite, in the range 0 to 1.
    /// </summary>
    public float xpSlider
    {
        get
        {
            return xpValue.fillAmount;
        }
        set
        {
            xpValue.fillAmount = value;
        }
    }


    public MarketStarNpcConf starConfig
    {
        get
        {
            return _config;
        }
    }

    void Awake()
    {
    }

    public void Setup(MarketStarNpcConf item)
    {
        _config = item;
        SafeSetText(NameText, item.name);
        SafeSetText(PreferItemText, item.preferecesItemGood.NameForCureentLanguage());
        // The model and the camera sizing are only handled when the config names a prefab.
        if (!string.IsNullOrEmpty(item.prefab))
        {
            GameObject obj = Resources.Load<GameObject>(item.prefab);
            GameObject model = GameObject.Instantiate(obj) as GameObject;
            model.transform.parent = ModelParentNode;
            model.transform.localPosition = Vector3.zero;
            model.transform.localRotation = Quaternion.identity;
            model.transform.localScale = obj.transform.localScale;
            model.GetComponent<Animation>().Play("idle_char");
            NGUITools.SetLayer(model, LayerMask.NameToLayer("StarPlayer"));

            parent = dialog.GetComponent<MarketStarNpcPanel>();
            // The background's width converted from UI units to screen pixels.
            float bgPixW = parent.bg.transform.localScale.x / UIRoot.instance.pixelSizeAdjustment;  //背景宽
            float cutW = 0.015f;                                        //相机需要多出显示的宽度     
            if (SVUIManager.Instance.isPad())
            {
                cutW = 0.34f;
            }
            // Example: a 600-pixel background on a 1000-pixel screen with cutW 0.015 gives targetW
            // 0.585. The rect then starts at x (1 - 0.585) / 2 ≈ 0.2075, which centres the star
            // camera's viewport under the background.
            float targetW = bgPixW / Screen.width - cutW;                      //计算相机要设置的宽度            
            parent.starCamera.rect = new Rect((1 - targetW) / 2, 0, targetW, 1);          //设置相机离窗口的偏移影藏掉            
        }

        // Free stars get renamed blocks and an added SVButtonAction each time Setup runs.
        if (_config.free)
        {
            UpgradeBlock.name = "UpgradeBlockGuid";
            UpgradeBlock.AddComponent<SVButtonAction>();

            FreeBlock.name = "FreeBlockGuid";
            FreeBlock.AddComponent<SVButtonAction>();
        }

        UpdateState();
        // This runs after UpdateState, so in visit mode it overrides that block choice and leaves
        // the work button showing.
        if (MarketHud.isVisitMode)
        {
            UnlockBlock.SetActive(false);
            UpgradeBlock.SetActive(false);
            MaxLevelBlock.SetActive(false);
            NeedConditionBlock.SetActive(false);
            Button_Work.SetActive(true);
        }
    }

    void UpdateState()
    {
        // Runs first so that showLv is current before the max-level check below.
        UpdateUIState();
        NeedConditionBlock.SetActive(false);

        // Condition not met: every action block is hidden, and one icon is shown per small level
        // of the required prise level. For example, smallLevel 3 lights the first three entries of
        // iconObjArr and hides the rest.
        if (!_config.isUnlockConditionAchieved)
        {
            //解锁条件不足
            UnlockBlock.SetActive(false);
            UpgradeBlock.SetActive(false);
            FreeBlock.SetActive(false);
            NeedConditionBlock.SetActive(true);

            MarketPriseLevelConf priseconf = MarketConfManager.instance.GetMarketPriseLevelConfByPriseLevel(_config.unlockNeedPriseLevel);
            for (int i = 0; i < iconObjArr.Length; ++i)
            {
                if (i < priseconf.smallLevel)
                {
                    iconObjArr[i].SetActive(true);
                    iconObjArr[i].GetComponent<UISprite>().spriteName = priseconf.icon;
                }
                else
                {
                    iconObjArr[i].SetActive(false);
                }
            }
        }
        else
        {
            bool isUnlocked = MarketStarNpcManager.instance.isNpcUnlocked(_config.id);

            UnlockBlock.SetActive(!isUnlocked);
            UpgradeBlock.SetActive(isUnlocked);
            FreeBlock.SetActive(false);


            if (isUnlocked)
            {
                MarketStarNpcConf.ItemCount itemCount = _config.upgradeNeedItemValue;
                itemCount.SetSprite(UpgradeItemSp);
                itemCount.SetCount(UpgradeCountText);

                // showLv is the 0-based level index from the manager, compared directly with
                // maxLv.
                bool allUnlocked = (showLv >= _config.maxLv);
                ////满级不可升级
                if (allUnlocked)
                {
                    XpText.gameObject.SetActive(false);
                    // A maxed star shows a full bar in place of an XP ratio.
                    xpSlider = 1;

                    UpgradeBlock.SetActive(false);
                    MaxLevelBlock.SetActive(true);

                    if (HideOnMax != null)
                    {
                        HideOnMax.SetActive(false);
                    }
                }
                else
                {
                    UpgradeBlock.SetActive(true);
                    MaxLevelBlock.SetActive(false);
                }
            }
            else if (_config.free)
            {
                UnlockBlock.SetActive(false);
                FreeBlock.SetActive(true);
            }
            else
            {
                MarketStarNpcConf.ItemCount itemCount = _config.unlockNeedItemValue;
                itemCount.SetSprite(UnlockItemSp);
                itemCount.SetCount(UnlockCountText);
            }
        }
    }

    void UpdateUIState()
    {
        // The manager's levels start at 0, so every displayed level is showLv + 1.
        showLv = MarketStarNpcManager.instance.getNpcLevel(_config.id);
        showXp = MarketStarNpcManager.instance.getNpcXp(_config.id);
        showXpMax = _config.upgradeNeedXpValue;

        SafeSetText(LvText, (showLv + 1).ToString());
        LvSprite.spriteName = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey(LvSpriteFormat), (showLv + 1));
        LvSprite.atlas = SVUIManager.Instance.GetAtlasForSpriteName(LvSprite.spriteName);

        lvLabel.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("ZLevel"), showLv + 1);
        SafeSetText(XpText, showXp + "/" + showXpMax);
        // Example: 30 XP of 120 gives a fill of 0.25.
        xpSlider = showXp * 1.0f / showXpMax;

        string s = SVTime.SecondsAsFormattedString(_config.countDownValue, int.MaxValue, "dhm%");
        if (LanguageMgr.Instance.CurLanguageType != SystemLanguage.Chinese)
        {
            // The longer words are replaced before their one-character forms. Otherwise "分钟" would
            // become "m钟", and "小时" would become "小h".
            s = s.Replace("分钟", "m");
            s = s.Replace("分", "m");
            s = s.Replace("秒", "s");
            s = s.Replace("小时", "h");
            s = s.Replace("时", "h");
        }

        SafeSetText(WaitText, s);

        SafeSetText(EnergyText, _config.addEnergyValue.ToString());
        SafeSetText(HeatText, _config.addHeartValue.ToString());
        SafeSetText(FansCount, _config.starFanCount.ToString());

        //升级后
        SafeSetText(HeatTextNext, _config.addDiyanNext.ToString());
        SafeSetText(FansCountNext, _config.starFanCountNext.ToString());
        // The reward is indexed by the config's own level, not by showLv.
        this.lvDiyanPrise.text = _config.Awarditems[_config.level].amount.ToString();
    }

    public void Update()
    {
        if (doAni)
        {
            // The target is a full bar if the manager's level has passed showLv, or the manager's
            // XP if only the XP grew. Otherwise nothing remains and the animation stops.
            int upgradeXpVal = -1;
            if (MarketStarNpcManager.instance.getNpcLevel(_config.id) > showLv)
            {
                upgradeXpVal = _config.upgradeNeedXpValue;
            }
            else if (MarketStarNpcManager.instance.getNpcXp(_config.id) > showXp)
            {
                upgradeXpVal = MarketStarNpcManager.instance.getNpcXp(_config.id);
            }
            else
            {
                doAni = false;
            }

            if (upgradeXpVal > 0)
            {
                // Example: with showXpMax 100 and AniSpeed 0.3 at 60 fps, each frame adds 0.5 XP.
                // The min keeps it from passing the bar's end or the target.
                showXp += Time.deltaTime * showXpMax * AniSpeed;
                showXp = Mathf.Min(
                         new float[] { showXp, showXpMax, upgradeXpVal }
                     );

                // When the bar is full, UpdateState reloads the level and XP from the manager.
                // showXp is then forced to 0 so the leftover XP animates from an empty bar on the
                // following frames.
                if (showXp.Equals(showXpMax))
                {
                    UpdateState();
                    showXp = 0;
                }
                else
                {
                    SafeSetText(XpText, Mathf.RoundToInt(showXp) + "/" + showXpMax);
                    xpSlider = showXp * 1.0f / showXpMax;
                }

            }
        }
    }

    void PlayEffect()
    {
        SVSoundManager.Instance.PlaySoundEvent("starNpcUpgrade");
        if (ParticleEffect != null)
        {
            ParticleEffect.Play(true);
        }
    }

    /// <summary>
    /// Labels left unassigned in the inspector are skipped, not written.
    /// </summary>
    void SafeSetText(UILabel LvText, string p)
    {
        if (LvText != null)
        {
            LvText.text = p;
        }
    }

    public void OnClickUnlock()
    {
        // The already-unlocked and unmet-condition cases each show a toast and stop before any
        // items are deducted.
        if (MarketStarNpcManager.instance.isNpcUnlocked(_config.id))
        {
            MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("ZUnlocked"), 1.5f);
            return;
        }


        if (!_config.isUnlockConditionAchieved)
        {
            MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("UnlockConditionUnreached"), 1.5f);
            return;
        }

        // The first delegate runs when the deduction succeeds; it logs the consumption, unlocks
        // the star, refreshes the card, shows the unlock popup and saves. The second runs when the
        // items are short; it raises the need-more-currency notice and closes the panel.
        _config.unlockNeedItemValue.DeductItem(delegate (MarketStarNpcConf.ItemCount d)
        {
            LTComm.Singleton<SuperMarketMgr>.Instance.SaveConsumeLog(ConsumeType.Unlock, d.count, 1, d.itemID);
            MarketStarNpcManager.instance.setNpcUnlock(_config.id);
            PlayEffect();
            UpdateState();
            MarketHud.Instance.ShowStarNpcUnlock(_config);
            //Save
            SVGameManager.Instance.SaveUserBlob(true);
        }, "StarNpcUnlock", delegate (MarketStarNpcConf.ItemCount d)
        {
            SVEngineNotifications.RaiseNeedMorePremiumCurrency(string.Empty, string.Empty, d.count, null, false, d.itemID);
            SVUIManager.Instance.CloseDialog(dialog);
        });
    }

    public void OnClickUpgrade()
    {
        // Reads the manager's level rather than showLv, so a click during the animation is still
        // checked against the real level.
        if (MarketStarNpcManager.instance.getNpcLevel(_config.id) >= _config.maxLv)
        {
            MarketTools.ShowMarketToaster(string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("MaxRelationshipTip"), _config.name), 1.5f);
            return;
        }
        // On success the level goes up and doAni starts. The card itself is refreshed by Update
        // when the bar fills, not here.
        _config.upgradeNeedItemValue.DeductItem(delegate (MarketStarNpcConf.ItemCount d)
        {
            LTComm.Singleton<SuperMarketMgr>.Instance.SaveConsumeLog(ConsumeType.Upgrade, d.count, 1, d.itemID);
            PlayEffect();
            MarketStarNpcManager.instance.updateNpcLevel(_config.id);
            doAni = true;
            SVGameManager.Instance.SaveUserBlob(true);
        }, "StarNpcUpgrade", delegate (MarketStarNpcConf.ItemCount d)
        {
            SVEngineNotifications.RaiseNeedMorePremiumCurrency(string.Empty, string.Empty, d.count, null, false, d.itemID);
            SVUIManager.Instance.CloseDialog(dialog);
        });
    }
    void OnClickWork()
    {
        // The offline, employee-connection and socket checks run in this order, and each stops at
        // the first failure with a toast.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("InterNetClose"), 1.5f);
            return;
        }

        if (!EmployeeNetAssist.isConnect)
        {
            MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("EmployeeUnConnect"), 1.5f);
            return;
        }

        if (SocketManager.Instance.ConnectResult == -1)
        {
            MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("EmployeeUnConnect"), 1.5f);
            return;
        }

        //是否解锁
        if (!MarketStarNpcManager.instance.isNpcUnlocked(_config.id))
        {
            MarketTools.ShowMarketToaster(_config.name + LanguageConfManager.Instance.GetLanguageStrByKey("xUnContract"), 1.5f);
            return;
        }

        //否被占用
        WorkStar ws = EmployeeNetAssist.workStarList != null ? EmployeeNetAssist.workStarList.Find(v => v.starID == _config.id) : null;
        if (EmployeeNetAssist.workStarList != null && ws != null)
        {
            if (EmployeeManager.Instance.Employeeobj.GetComponent<Employee>().UserId != ws.EmployerID)
            {
                MarketTools.ShowMarketToaster(_config.name + LanguageConfManager.Instance.GetLanguageStrByKey("StarAreBusyOthers"), 1.5f);
            }
            else
            {
                MarketTools.ShowMarketToaster(_config.name + LanguageConfManager.Instance.GetLanguageStrByKey("StarAreBusy"), 1.5f);
            }
            return;
        }
        else if (EmployeeNetAssist.infoList != null)
        {
            // This is checked only when the work list has no entry for the star; it looks for this
            // user's own work record on it.
            ShopWorkInfo si = EmployeeNetAssist.infoList.Find(v => v.EmployeeID == (long)SocialNet.UserID && v.starID == _config.id);
            if (si != null)
            {
                MarketTools.ShowMarketToaster(_config.name + LanguageConfManager.Instance.GetLanguageStrByKey("StarAreBusy"), 1.5f);
                return;
            }
        }

        Employee em = EmployeeManager.Instance.Employeeobj.GetComponent<Employee>();
        if (em != null)
        {
            // Sends the user, the shop, the star id and the 1-based level. The callback closes
            // both the employee dialog and this panel.
            AlnoLor.FmRequest.SendWithReconnect(657778, 657778, delegate (int result)
            {
                SVUIManager.Instance.CloseDialog(em.gameObject);
                SVUIManager.Instance.CloseDialog(dialog);
            }, null, $"liii", em.UserId, em.ShopId, _config.id, MarketStarNpcManager.instance.getNpcLevel(_config.id) + 1);
            LtLog.Info("Work", $"{em.UserId}|{em.ShopId}|{_config.id}|{(MarketStarNpcManager.instance.getNpcLevel(_config.id) + 1)}");
        }
    }
}
