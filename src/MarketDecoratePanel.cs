/*
 * Drives the market decoration dialog. Four decoration tabs fill one shared grid with items. The
 * shelf tab fills the same grid with style cards, and clicking a card swaps the Base view for a
 * Pop list of that style's shelf decorations. Awake hooks the four decoration tabs and the pop
 * exit button. Start hooks the shelf tab and the notifications, then selects defaultTab, and
 * OnDestroy unhooks them. A selection notification closes the dialog through close(), which skips
 * the HUD reset that OnClose keeps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 超市装修面板
/// </summary>
public class MarketDecoratePanel : MonoBehaviour
{
    public GameObject Base;
    public GameObject Pop;
    public UIGrid PopItemContainer;
    public GameObject pop_hitzone;
    public UIEventListener pop_exsit;
    public UILabel pop_title;

    /// <summary>
    /// Set in Awake, so DecorateStyleClick reaches the most recently awakened panel through it.
    /// </summary>
    public static MarketDecoratePanel Instance;
     public UIGrid itemContainer;
    public GameObject itemPrefab;
    public GameObject hitzone;
    public GameObject shelvePrefab;
    public GameObject shelveTypePrefab;
    public GameSettingsTab FloorTab;
    public GameSettingsTab WallTab;
    public GameSettingsTab GuajianTab;
    public GameSettingsTab BaijianTab;
    public GameSettingsTab ShelveTab;

    public UILabel dimond;
    public UILabel coin;

    public GameObject dragPanel;
    public GameSettingsTab defaultTab;
    /// <summary>
    /// Unlock badge sprite names, one for each block of five unlock levels. LoadShelve shows how
    /// the index is derived.
    /// </summary>
    string[] unlockIcon = {"hongxin", "zuanshi", "yinguang", "ziguan"};

    /// <summary>
    /// Read in OnDestroy. When true, the HUD disperse tween is reset. When false (set by close
    /// after a selection), the HUD is left as it is.
    /// </summary>
    private bool HudReset = true;

    void Awake()
    {
        Instance = this;
        FloorTab.Selected += OnFloorTabSelected;
        WallTab.Selected += OnWallTabSelected;
        GuajianTab.Selected += OnGuajianTabSelected;
        BaijianTab.Selected += OnBaijianTabSelected;
        // The pop exit button returns from the shelf style list to the main tab view.
        pop_exsit.onClick += delegate
        {
            Base.SetActive(true);
            Pop.SetActive(false);
        };
       
        if (GoogleSymble.isGoogle)
        {
            GMGSDK.ShowBanner(0, "0x00000000", true,
          (_result) =>
          {
              if (_result)
              {
                  Debug.Log("Banner is Success");
                  // When the banner shows, the first child is shrunk to 85% and raised 50 units.
                  transform.GetChild(0).localScale = Vector3.one * 0.85f;
                  transform.GetChild(0).localPosition = new Vector3(0,50f,0);
              }
              else Debug.Log("Banner is Failed");
          });
        }
          
    }
    void Start()
    {
        // Disperses the HUD while the dialog is open. OnDestroy undoes this only when HudReset is
        // still true.
        MarketHudTween.RaiseTween(HUDTweenType.disperse, null);
        MarketNotifications.MarketDecorateSelect += MarketDecorateSelectCallback;
        ShelveTab.Selected += OnShelveTabSelected;
        MarketNotifications.MarketShelfDecorateSelect += MarketDecorateSelectCallback;
        SVEngineNotifications.ResourceChanged += ResourceChangedCallback;
        // Selecting the tab here fills the grid. SetDefaultTab must run before Start for its
        // choice to be used.
        if (defaultTab != null)
            defaultTab.Select();

        updateMsg();
    }

    void ResourceChangedCallback(string inventoryName, string itemName, int amount, int delta, bool allowMaxOverflow)
    {
        // Only coin and key changes matter, because these are the two counts updateMsg shows.
        if (itemName.Equals("coin") ||itemName.Equals("key") )
        {
            updateMsg();
        }
    }
    void updateMsg()
    {
        // The label named dimond shows the key count.
        dimond.text = InventoryHelper.Currency.GetCount("key").ToString();
        coin.text = InventoryHelper.Currency.GetCount("coin").ToString(); ;
    }

    void OnFloorTabSelected(GameSettingsTab tab)
    {
        Load(DecorateType.Floor);
    }

    void OnWallTabSelected(GameSettingsTab tab)
    {
        Load(DecorateType.Wall);
    }
	
    void OnGuajianTabSelected(GameSettingsTab tab)
    {
        Load(DecorateType.Guajian);
    }
    void OnBaijianTabSelected(GameSettingsTab tab)
    {
        Load(DecorateType.Baijian);
    }
    /// <summary>
    /// 货架栏（平时不会显示）但是有关闭按钮
    /// </summary>
    void OnStorageRack(GameSettingsTab tab)
    {
    }

    void OnShelveTabSelected(GameSettingsTab tab)
    {
        LoadShelve();
    }

    void OnDestroy()
    {
        MarketNotifications.MarketDecorateSelect -= MarketDecorateSelectCallback;
        MarketNotifications.MarketShelfDecorateSelect -= MarketDecorateSelectCallback;
        FloorTab.Selected -= OnFloorTabSelected;
        WallTab.Selected -= OnWallTabSelected;
        GuajianTab.Selected -= OnGuajianTabSelected;
        BaijianTab.Selected -= OnBaijianTabSelected;

        SVEngineNotifications.ResourceChanged -= ResourceChangedCallback;

        if (HudReset) MarketHudTween.RaiseReset(HUDTweenType.disperse, null);
        if (GoogleSymble.isGoogle)
        {
            GMGSDK.HideBanner();
        }
    }

    /// <summary>
    /// Both overloads ignore null and close the dialog on any real selection, without resetting the
    /// HUD.
    /// </summary>
    void MarketDecorateSelectCallback(MarketShelveDecorateConf Conf)
    {
        if (Conf != null) close();
    }

    void MarketDecorateSelectCallback(MarketDecorateConf Conf)
    {
        if (Conf != null) close();
    }

    /// <summary>
    /// Rebuilds the shared grid with one card per shelf type, using wider cells and a different
    /// left offset than Load. Each card either opens its style list or, while locked, shows an
    /// unlock toast.
    /// </summary>
    void LoadShelve()
    {
        if (dragPanel != null)
        {
            // Springs the scroll panel back to zero so the rebuilt list starts from its origin.
            SpringPanel.Begin(dragPanel, Vector3.zero, 10f);
        }
        // Destroys children until none remain, so no item from the previous tab survives.
        while (itemContainer.transform.childCount > 0)
        {
            NGUITools.Destroy(itemContainer.transform.GetChild(0).gameObject);
        }
        itemContainer.cellWidth = 490f;
        itemContainer.transform.localPosition = new Vector3(-308f, itemContainer.transform.localPosition.y,
            itemContainer.transform.localPosition.z);
        foreach (string _type in MarketConfManager.instance.marketShelfType)
        {
            var go = NGUITools.AddChild(itemContainer.gameObject, shelveTypePrefab);
            var item = go.GetComponent<DecorationStyle>();
            item.Title.text = LanguageConfManager.Instance.GetLanguageStrByKey(_type);
            item.Describe.text = LanguageConfManager.Instance.
                GetLanguageStrByKey(string.Format("{0}{1}", _type, "Describe"));
            item.Icon.SetSprite(_type);
            item.Icon.spriteName = _type;
            var unlockLevel = MarketConfManager.instance.marketShelfUnlockLevel[_type];
            // The current level is derived from SuperMarketMgr.Instance.mPrise and compared with
            // each type's unlock level.
            var priseLevel = MarketConfManager.instance.GetPriseLevel(SuperMarketMgr.Instance.mPrise);
            //解锁条件图标（钥匙、小金刚星星级别）
            item.UnlockIcon.spriteName = unlockIcon[(unlockLevel - 1) / 5];
            item.UnlockLabel.text = "X" + (unlockLevel % 5 == 0 ? 5 : unlockLevel % 5);
            //上锁
            item.Lock.SetActive(priseLevel < unlockLevel);
            // Forwards the card's events to the hitzone object.
            go.GetComponent<UIForwardEvents>().target = hitzone;
            go.name = _type;
            if (priseLevel >= unlockLevel)
            {
                go.GetComponent<UIEventListener>().onClick += delegate(GameObject go1)
                {
                    // Cleared here because DecorateStyleClick only appends rows.
                    while (PopItemContainer.transform.childCount > 0)
                    {
                        NGUITools.Destroy(PopItemContainer.transform.GetChild(0).gameObject);
                    }

                    DecorateStyleClick(_type);
                    // Keeps a delegate in EditExitView.lastcheck that rebuilds this style's list
                    // again.
                    EditExitView.lastcheck  = () => {
						DecorateStyleClick (_type);
					};
                };
            }
            else
            {
                go.GetComponent<UIEventListener>().onClick += delegate(GameObject go1)
                {
                    ToasterHelper.ShowUnockInfoToaster(unlockLevel, 1.5f);
                };
            }
        }
        
        itemContainer.Reposition();
    }

    /// <summary>
    /// Shows the Pop view for one shelf style and fills PopItemContainer with one row per shelf
    /// decoration of that type. It goes through Instance rather than this.
    /// </summary>
    void DecorateStyleClick(string _type)
    {
        Instance.Base.SetActive(false);
        Instance.Pop.SetActive(true);
        Instance.pop_title.text = LanguageConfManager.Instance.GetLanguageStrByKey(_type);
        var items = MarketConfManager.instance.GetShelfDecorations(_type);
        if (pop_hitzone == null)
            pop_hitzone = Instance.transform.Find("GameObject/PopUp/page/hitzone").gameObject;
        foreach (var carpetItem in items)
        {
            var ost = NGUITools.AddChild(Instance.PopItemContainer.gameObject, shelvePrefab);
            var Conf = ost.GetComponent<MarketShelfDecorateItem>();
            if (Conf != null)
            {
                Conf.Init(carpetItem);
            }
			UIForwardEvents uIForwardEvents = ost.GetComponent<UIForwardEvents>();
			// Adds the forwarder when the prefab has none, so every row's events reach
			// pop_hitzone.
			if(uIForwardEvents == null)
				uIForwardEvents = ost.AddComponent<UIForwardEvents>();
            uIForwardEvents.target = pop_hitzone;
        }
        Instance.PopItemContainer.Reposition();
    }
    /// <summary>
    /// Rebuilds the shared grid for one decoration type with 220-unit cells at x -448, replacing
    /// the layout LoadShelve set.
    /// </summary>
    void Load(DecorateType type)
    {
        if (dragPanel != null)
        {
            SpringPanel.Begin(dragPanel, Vector3.zero, 10f);
        }
        List<MarketDecorateConf> decorateDic = MarketConfManager.instance.GetDecorations(type);
        itemContainer.cellWidth = 220f;
        itemContainer.transform.localPosition = new Vector3(-448f, itemContainer.transform.localPosition.y,
            itemContainer.transform.localPosition.z);
        // On a null list the old children stay in place, even though cell width and position have
        // already changed.
        if (decorateDic != null)
        {
            while (itemContainer.transform.childCount > 0)
            {
                NGUITools.Destroy(itemContainer.transform.GetChild(0).gameObject);
            }
            for (int index = 0; index < decorateDic.Count; index++)
            {
                var crrpetItem = decorateDic[index];
                var go = NGUITools.AddChild(itemContainer.gameObject, itemPrefab);
               
                var item = go.GetComponent<MarketDecorateItem>();
                // Rows whose prefab lacks MarketDecorateItem stay in the grid, but they are
                // neither initialised nor given a hitzone target.
                if (item != null)
                {
                    item.Init(crrpetItem);
                    item.GetComponent<UIForwardEvents>().target = hitzone;
                }
            }
            itemContainer.Reposition();
        }
    }

    void OnClose()
    {
        // Closing this way lets OnDestroy reset the HUD tween.
        HudReset = true;
        SVUIManager.Instance.CloseDialog(gameObject);
    }

    void close()
    {
        // Set before closing so that OnDestroy skips the HUD reset after a selection.
        HudReset = false;
        if (SVUIManager.Instance != null) SVUIManager.Instance.CloseDialog(gameObject);
    }

    /// <summary>
    /// Chooses the tab Start will select, based on the decoration's kind. Kinds 0 to 3 map to the
    /// Floor, Wall, Guajian and Baijian tabs. Any other kind keeps the current defaultTab.
    /// </summary>
    public void SetDefaultTab(MarketDecorateConf conf)
    {
        switch (conf.kind)
        {
            case 0:
                defaultTab = FloorTab;
                break;
            case 1:
                defaultTab = WallTab;
                break;
            case 2:
                defaultTab = GuajianTab;
                break;
            case 3:
                defaultTab = BaijianTab;
                break;
            default:
                break;
        }
    }
}
