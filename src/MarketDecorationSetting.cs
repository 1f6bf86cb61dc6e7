/*
 * Manages decorative items placed into four sets of scene containers (Floor, Wall, Guajian and
 * Baijian kinds), and swaps shelf sprites for shelf skins. On Start it rebuilds saved placements
 * from SuperMarketMgr's load records as prefab children of the containers. Selecting a decoration
 * through MarketNotifications picks a target container, spawns an editor tool over it and pans the
 * camera; clicks on the "Bg" collider retarget the tool to the nearest container. Placing one or
 * all items spends stock or currency, spawns the prefab under each target and records it under a
 * key built from kind and container index. m_DecorateConf, curDecorateContainerID,
 * m_prevDecorateContainerID and m_EditorObj are shared by these steps, so a decoration must be
 * selected before clicks, placement or GetNextContainerID run, since they all read its kind and
 * id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MarketDecorationSetting : MonoBehaviour
{
    private static System.Action azg;
    private static System.Action azh;
    /// <summary>
    /// Assigned only in Awake outside visit mode, so during a visit this static keeps whatever
    /// value it already had.
    /// </summary>
    public static MarketDecorationSetting Instance;
    /// <summary>
    /// When false, Start skips building the placement hints and restoring saved decorations;
    /// notification subscriptions still happen.
    /// </summary>
    public bool useDecorate = true; 
    /// <summary>
    /// The decoration currently being placed, set by the MarketDecorateConf selection callback;
    /// placement methods read its kind, id and cost, and OnClick does nothing while it is null.
    /// </summary>
    [HideInInspector]
    public MarketDecorateConf m_DecorateConf;
    private GameObject m_EditorObj;
    /// <summary>
    /// Index into the container array of the selected kind (not a position in the level's container
    /// list); it names the container that placement and the editor tool act on.
    /// </summary>
    [HideInInspector]
    public int curDecorateContainerID;
    /// <summary>
    /// Container the editor was last moved to by FingerSet or DecorationOne; FingerSet compares
    /// against it so repeated clicks on the same container cause no move.
    /// </summary>
    private int m_prevDecorateContainerID;

    //饰品
    public GameObject[] arrFloorContainer;      // 场景饰品容器编辑器  
    /// <summary>
    /// Each kind has a container array, an item prefab, an editor tool template and a UI parent for
    /// that tool; an item's index in its array is the container ID used in saved records.
    /// </summary>
    public GameObject floorPrefab;              // 场景饰品prefab
    public MarketDecorateEditorTools FloorEditorTools;
    public GameObject EditorFloorContainer;     // 场景饰品UI父节点

    public GameObject[] arrWallContainer;      // 场景饰品容器编辑器  
    public GameObject wallPrefab;              // 场景饰品prefab
    public MarketDecorateEditorTools WallEditorTools;
    public GameObject EditorWallContainer;     // 场景饰品UI父节点

    public GameObject[] arrGuaContainer;      // 场景饰品容器编辑器  
    public GameObject guaJianPrefab;              // 场景饰品prefab
    public MarketDecorateEditorTools GuaEditorTools;
    public GameObject EditorGuaContainer;     // 场景饰品UI父节点

    public GameObject[] arrBaiContainer;      // 场景饰品容器编辑器  
    public GameObject baiJianPrefab;              // 场景饰品prefab
    public MarketDecorateEditorTools BaiEditorTools;
    public GameObject EditorBaiContainer;     // 场景饰品UI父节点
    /// <summary>
    /// Hints are built only for the Baijian containers, in initPlacementArea.
    /// </summary>
    public GameObject ablePlacePrefab;        // 可放置提示
    public GameObject ablePlaceContainer;     // 可放置提示父节点

    /// <summary>
    /// Set to true when a shelf decoration is selected; nothing in this class sets it back to
    /// false.
    /// </summary>
    public BindableProperty<bool> isEditor = new BindableProperty<bool>() { Value = false };
    /// <summary>
    /// Instance is claimed only for the player's own market, so callers reaching Instance never get
    /// a visited market's setup.
    /// </summary>
    private void Awake()
    {
        if (!MarketHud.isVisitMode)
        {
            Instance = this;
        }
    }

    void Start()
    {
        if (useDecorate)
        {
            initPlacementArea();

            // Every enum value is visited; RestoreDecorations keeps only the saved records whose
            // key matches that value.
            foreach (DecorateType type in System.Enum.GetValues(typeof(DecorateType)))
            {
                RestoreDecorations(type);
            }
        }
        // Subscribing only outside visit mode mirrors the check in OnDestroy, so each added
        // handler is removed with the same condition.
        if (!MarketHud.isVisitMode)
        {
            // The same method name is bound to two events; C# picks the overload whose parameter
            // type matches each event's delegate.
            MarketNotifications.MarketDecorateSelect += MarketDecorateSelectCallback;
            MarketNotifications.DecorateEditorMode += EditorModeCallback;
            MarketNotifications.EnterPlacement += EnterPlaceCallback;
            MarketNotifications.MarketShelfDecorateSelect += MarketDecorateSelectCallback;
        }
    }

    public MarketShelveDecorateConf m_tShelveDecorateConf;
    /// <summary>
    /// Shelf skin selection: stores the conf that SwitchShelfSkin later charges for, raises the
    /// editor flag, and adds an instance of the exit prefab loaded from Resources under the UI
    /// manager's root.
    /// </summary>
    private void MarketDecorateSelectCallback(MarketShelveDecorateConf conf)
    {
        m_tShelveDecorateConf = conf;
        isEditor.Value = true;
        GameObject go = Resources.Load<GameObject>("prefab_res/Resources/supermarket/EditExit");
        NGUITools.AddChild(SVUIManager.Instance.gameObject, go);
    }

    /// <summary>
    /// Writes sprite names from conf.components onto named child sprites of the shelf; kind chooses
    /// which children are set and whether two or three components are read, so components must have
    /// at least that many entries. Unknown ids return silently and kinds outside 1 to 5 change
    /// nothing; kinds 3 and 4 set the same children.
    /// </summary>
    public void MarketDecorateShelfChange(Transform shelf, int kind, int id)
    {
        Dictionary<int, MarketShelveDecorateConf> dic = MarketConfManager.instance.marketshelveDecorateDic;
        if (!dic.ContainsKey(id)) return;
        MarketShelveDecorateConf conf = dic[id];
        switch (kind)
        {
            case 1:
                shelf.Find("Guizi").GetComponent<UISprite>().spriteName = conf.components[0];
                shelf.Find("bingxiangjia").GetComponent<UISprite>().spriteName = conf.components[1];
                shelf.Find("Boli").GetComponent<UISprite>().spriteName = conf.components[2];
                break;
            case 2:
                shelf.Find("Guizi").GetComponent<UISprite>().spriteName = conf.components[0];
                shelf.Find("Boli").GetComponent<UISprite>().spriteName = conf.components[1];
                break;
            case 3:
                shelf.Find("Huojia").GetComponent<UISprite>().spriteName = conf.components[0];
                shelf.Find("Boli").GetComponent<UISprite>().spriteName = conf.components[1];
                shelf.Find("geban").GetComponent<UISprite>().spriteName = conf.components[2];
                break;
            case 4:
                shelf.Find("Huojia").GetComponent<UISprite>().spriteName = conf.components[0];
                shelf.Find("Boli").GetComponent<UISprite>().spriteName = conf.components[1];
                shelf.Find("geban").GetComponent<UISprite>().spriteName = conf.components[2];
                break;
            case 5:
                shelf.Find("Shuiguo").GetComponent<UISprite>().spriteName = conf.components[0];
                shelf.Find("ShuiguoBg").GetComponent<UISprite>().spriteName = conf.components[1];
                break;
        }
    }

    /// <summary>
    /// Unsubscribes under the same visit-mode condition as Start.
    /// </summary>
    private void OnDestroy()
    {
        if (!MarketHud.isVisitMode)
        {
            MarketNotifications.MarketDecorateSelect -= MarketDecorateSelectCallback;
            MarketNotifications.DecorateEditorMode -= EditorModeCallback;
            MarketNotifications.EnterPlacement -= EnterPlaceCallback;
            MarketNotifications.MarketShelfDecorateSelect -= MarketDecorateSelectCallback;
        }
    }

    /// <summary>
    /// Normal decoration selection: the conf is stored first because GetNextContainerID reads
    /// m_DecorateConf's kind and id. The start container is searched from the first id in the
    /// level's list for this kind, so that list must not be empty; then the editor opens with
    /// place-all, place-one and a cancel that turns editor mode off.
    /// </summary>
    private void MarketDecorateSelectCallback(MarketDecorateConf conf)
    {
        m_DecorateConf = conf;
        //判断容器和当前选中饰品是否相同，下一个容器ID
        List<int> list = MarketConfManager.instance.GetContainerIdByMarketLevel((int)SuperMarketMgr.Instance.mMarketLevel, m_DecorateConf.kind);
        switch (conf.kind)
        {
            case (int)DecorateType.Floor:
                // Example: if GetNextContainerID returns -1 because no container is empty or holds
                // another decoration, the editor opens on container 0.
                curDecorateContainerID = GetNextContainerID(list[0], arrFloorContainer) >= 0 ? GetNextContainerID(list[0], arrFloorContainer) : 0;
                break;
            case (int)DecorateType.Wall:
                curDecorateContainerID = GetNextContainerID(list[0], arrWallContainer) >= 0 ? GetNextContainerID(list[0], arrWallContainer) : 0;
                break;
            case (int)DecorateType.Guajian:
                curDecorateContainerID = GetNextContainerID(list[0], arrGuaContainer) >= 0 ? GetNextContainerID(list[0], arrGuaContainer) : 0;
                break;
            case (int)DecorateType.Baijian:
                curDecorateContainerID = GetNextContainerID(list[0], arrBaiContainer) >= 0 ? GetNextContainerID(list[0], arrBaiContainer) : 0;
                break;
            default: break;
        }
        DecorateEditor(conf, setDecorationAll, setDecorationOne, () =>
        {
            MarketNotifications.RaiseDecorateEditorMode(false);
        });
    }

    /// <summary>
    /// conf is dereferenced at once, so its null default cannot be used; a kind outside the four
    /// cases leaves m_EditorObj as it was. Each case clones that kind's tool under its UI parent at
    /// the chosen container's local position, moved only along z by 400.
    /// </summary>
    public void DecorateEditor(MarketDecorateConf conf = null, System.Action setAllAction = null, System.Action setOneAction = null, System.Action cancelAction = null)
    {
        switch (conf.kind)
        {
            case (int)DecorateType.Floor:
                m_EditorObj = NGUITools.AddChild(EditorFloorContainer, FloorEditorTools.gameObject);
                m_EditorObj.transform.localPosition = arrFloorContainer[curDecorateContainerID].transform.localPosition - new Vector3(0, 0, 400);
                m_EditorObj.name = "EditorTools_Floor";
                break;
            case (int)DecorateType.Wall:
                m_EditorObj = NGUITools.AddChild(EditorWallContainer, WallEditorTools.gameObject);
                m_EditorObj.transform.localPosition = arrWallContainer[curDecorateContainerID].transform.localPosition - new Vector3(0, 0, 400);
                m_EditorObj.name = "EditorTools_Wall";
                break;
            case (int)DecorateType.Guajian:
                m_EditorObj = NGUITools.AddChild(EditorGuaContainer, GuaEditorTools.gameObject);
                m_EditorObj.transform.localPosition = arrGuaContainer[curDecorateContainerID].transform.localPosition - new Vector3(0, 0, 400);
                m_EditorObj.name = "EditorTools_Gua";
                break;
            case (int)DecorateType.Baijian:
                m_EditorObj = NGUITools.AddChild(EditorBaiContainer, BaiEditorTools.gameObject);
                m_EditorObj.transform.localPosition = arrBaiContainer[curDecorateContainerID].transform.localPosition - new Vector3(0, 0, 400);
                m_EditorObj.name = "EditorTools_Bai";
                break;
            default: break;
        }

        // The container index is broadcast before the tool is set up, then SetUp receives that
        // index plus the three callbacks, and the camera pans to the tool over 0.5 seconds.
        MarketNotifications.RaiseEditorMove(curDecorateContainerID);
        MarketDecorateEditorTools editor = m_EditorObj.GetComponent<MarketDecorateEditorTools>();
        if (editor != null)
        {
            editor.SetUp(conf, curDecorateContainerID, setAllAction, setOneAction, cancelAction);
        }
        CameraFollow(m_EditorObj, 0.5f);
    }

    /// <summary>
    /// Runs only while a decoration is selected and curDecorateMode is 0. It casts against the UI
    /// layer at the current touch, takes the first hit in the returned array whose collider is
    /// named "Bg", converts that point into this object's local space and hands it to FingerSet for
    /// the selected kind.
    /// </summary>
    void OnClick()
    {
        if (m_DecorateConf == null) return;
        if ((int)SuperMarket.Instance.curDecorateMode != 0) return;

        Ray _ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
        RaycastHit[] _rc = Physics.RaycastAll(_ray, Mathf.Infinity, 1 << LayerMask.NameToLayer("UI"));
        for (int index = 0; index < _rc.Length; ++index)
        {
            if (_rc[index].collider.name.Equals("Bg"))
            {
                // A fresh list per click, so index i of the distances lines up with container i.
                List<float> m_Dis = new List<float>();
                Vector3 localPos = gameObject.transform.worldToLocalMatrix.MultiplyPoint(_rc[index].point);

                if (m_DecorateConf.kind == (int)DecorateType.Floor)
                {
                    FingerSet(arrFloorContainer, floorPrefab, localPos, m_Dis);
                    break;
                }
                else if (m_DecorateConf.kind == (int)DecorateType.Wall)
                {
                    FingerSet(arrWallContainer, wallPrefab, localPos, m_Dis);
                    break;
                }
                else if (m_DecorateConf.kind == (int)DecorateType.Guajian)
                {
                    FingerSet(arrGuaContainer, guaJianPrefab, localPos, m_Dis);
                    break;
                }
                else if (m_DecorateConf.kind == (int)DecorateType.Baijian)
                {
                    FingerSet(arrBaiContainer, baiJianPrefab, localPos, m_Dis);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 统一处理手指点击摆放饰品事件
    /// </summary>
    /// <param name="arrContainer">对应饰品的容器列表</param>
    /// <param name="localpos">手指点击的本地coor</param>
    /// <param name="lstDis">最终距离集合</param>
    private void FingerSet(GameObject[] arrContainer, GameObject prefab, Vector3 localpos, List<float> lstDis = null)
    {
        // Both the click point and every container position are expressed in this object's local
        // space, so the distances are comparable; the caller must pass a list, since entries are
        // added to it.
        for (int i = 0; i < arrContainer.Length; i++)
        {
            Vector3 containerPos = gameObject.transform.worldToLocalMatrix.MultiplyPoint(arrContainer[i].transform.position);
            float d = Vector3.Distance(localpos, containerPos);
            lstDis.Add(d);
        }
        // Example: distances 120, 35 and 80 give a minimum of 35 at index 1, so container 1
        // becomes current; on a tie IndexOf keeps the first index.
        curDecorateContainerID = GetListMinValue(lstDis);

        // With no tool yet, a new editor opens on the chosen container; otherwise the tool moves,
        // refreshes, rebroadcasts and pans only when the container changed.
        if (m_EditorObj == null)
        {
            DecorateEditor(m_DecorateConf, setDecorationAll, setDecorationOne, () =>
            {
                MarketNotifications.RaiseDecorateEditorMode(false);
            });
        }
        else if (curDecorateContainerID != m_prevDecorateContainerID)
        {
            // 若点击的容器不等于上一次停留的容器,将编辑器移至新容器并执行相应方法
            m_EditorObj.transform.localPosition = arrContainer[curDecorateContainerID].transform.localPosition - new Vector3(0, 0, 400);
            m_EditorObj.GetComponent<MarketDecorateEditorTools>().UpdateMsg();
            m_prevDecorateContainerID = curDecorateContainerID;
            MarketNotifications.RaiseEditorMove(curDecorateContainerID);
            CameraFollow(m_EditorObj, 0.5f);
        }
        
    }
    /// <summary>
    /// Charges for the selected shelf skin: first through SubNum on its stock record, and if that
    /// reports false, by paying the cost from currency or raising the need-more-currency notice. It
    /// does not change sprites itself; it returns whether the charge went through.
    /// m_tShelveDecorateConf must already be set by the shelf selection callback.
    /// </summary>
    public bool SwitchShelfSkin(MarketShelf shelf)
    {
        int offerType = shelf.shelfOffer.type;
        Dictionary<int, MarketShelveDecorateConf> dic = MarketConfManager.instance.marketshelveDecorateDic;
        MarketShelveNumData data = SuperMarketMgr.Instance.GetShelfDecorateNumData(m_tShelveDecorateConf.id);
        bool isDown = false;
        isDown = data.SubNum();
        if (!isDown)
        {
            string key = m_tShelveDecorateConf.cost.key;
            int amount = m_tShelveDecorateConf.cost.amount;
            if (InventoryHelper.Currency.GetCount(key) >= amount)
            {
                InventoryHelper.Currency.Remove(key, amount, string.Empty);
                SuperMarketMgr.Instance.CountForDecorate(key, amount);
                isDown = true;
            }
            else
            {
                SVEngineNotifications.RaiseNeedMorePremiumCurrency("", "", m_tShelveDecorateConf.cost.amount, null, false, m_tShelveDecorateConf.cost.key);
            }
        }

        // On success the shelf's previous skin, taken from shelfOffer.type, goes back to stock,
        // but only when that id is a known shelf decoration.
        if (isDown && dic.ContainsKey(offerType))
        {            
            MarketShelveNumData mdata = SuperMarketMgr.Instance.GetShelfDecorateNumData(offerType);
            mdata.AddNum();
        }
        return isDown;
    }

    /// <summary>
    /// 摆放选中饰品
    /// </summary>
    void setDecorationOne()
    {
        // With stock above zero the count is raised and one item placed (DecorationOne takes it
        // from stock). Otherwise one unit is bought: currency is removed and counted, the unit is
        // added to stock so DecorationOne can remove it again, and the user data is saved. Only
        // the purchase path saves here.
        if (SuperMarketMgr.Instance.GetDecorateCount(m_DecorateConf.id) > 0)
        {
            m_DecorateConf.DecorateAccount ++;
            DecorationOne();
        }
        else
        {
            if (InventoryHelper.Currency.GetCount(m_DecorateConf.cost.key) >= m_DecorateConf.cost.amount)
            {
                InventoryHelper.Currency.Remove(m_DecorateConf.cost.key, m_DecorateConf.cost.amount, "BuyFloor");
                SuperMarketMgr.Instance.CountForDecorate(m_DecorateConf.cost.key, m_DecorateConf.cost.amount);
                SuperMarketMgr.Instance.AddDecorate(m_DecorateConf.id, 1);
                DecorationOne();
                m_DecorateConf.DecorateAccount++;
                SVGameManager.Instance.SaveUserBlob(true);
            }
            else
            {
                SVEngineNotifications.RaiseNeedMorePremiumCurrency("", "", m_DecorateConf.cost.amount, null, false, m_DecorateConf.cost.key);
            }
        }
    }

    /// <summary>
    /// 处理单个摆放选中饰品的方法
    /// </summary>
    private void DecorationOne()
    {
        // Dispatches to the container array and prefab of the selected kind; other kinds do
        // nothing.
        if (m_DecorateConf.kind == (int)DecorateType.Floor)
        {
            DecorationOne(arrFloorContainer, floorPrefab);
        }
        else if (m_DecorateConf.kind == (int)DecorateType.Wall)
        {
            DecorationOne(arrWallContainer, wallPrefab);
        }
        else if (m_DecorateConf.kind == (int)DecorateType.Guajian)
        {
            DecorationOne(arrGuaContainer, guaJianPrefab);
        }
        else if (m_DecorateConf.kind == (int)DecorateType.Baijian)
        {
            DecorationOne(arrBaiContainer, baiJianPrefab);
        }
              
    }

    /// <summary>
    /// 将选中单个饰品存放到对应容器中
    /// </summary>
    private void DecorationOne(GameObject[] arrContainer, GameObject prefab)
    {
        // Any items already in the target container are returned to stock and destroyed before the
        // new one is spawned, populated and recorded, so a container keeps one placed item. The
        // tool must already exist, since it is moved afterwards.
        if (arrContainer[curDecorateContainerID].transform.childCount != 0)
        {
            for (int i = 0; i < arrContainer[curDecorateContainerID].transform.childCount; i++)
            {
                GameObject decorateObj = arrContainer[curDecorateContainerID].transform.GetChild(i).gameObject;
                SuperMarketMgr.Instance.AddDecorate(decorateObj.GetComponent<DecorateItem>().decorateConf.id, 1);
                DestroyImmediate(decorateObj);
            }
        }

        SuperMarketMgr.Instance.RemoveDecorate(m_DecorateConf.id, 1);
        GameObject go = NGUITools.AddChild(arrContainer[curDecorateContainerID], prefab);
        DecorateItem item = go.GetComponent<DecorateItem>();
        if (item != null)
        {
            item.Populate(m_DecorateConf, curDecorateContainerID);
        }
        // SaveDecorateData overwrites any earlier record for this kind and container, so replacing
        // an item needs no separate clear.
        SaveDecorateData((DecorateType)(m_DecorateConf.kind), curDecorateContainerID, m_DecorateConf.id);

        // The search runs after the new child is added, so the container just filled now holds the
        // selected id and is passed over. Example: with containers 3, 4 and 5 for this level,
        // placing into 4 while 5 is still empty moves the tool to 5; if nothing is left, -1 closes
        // the tool and the camera returns to this object.
        int nextContainId = GetNextContainerID(curDecorateContainerID, arrContainer);
        if (0 <= nextContainId)
        {
            curDecorateContainerID = nextContainId;
            m_prevDecorateContainerID = curDecorateContainerID;
            m_EditorObj.transform.localPosition = arrContainer[curDecorateContainerID].transform.localPosition - new Vector3(0, 0, 400);
            m_EditorObj.GetComponent<MarketDecorateEditorTools>().UpdateMsg();
            MarketNotifications.RaiseEditorMove(curDecorateContainerID);
            CameraFollow(m_EditorObj, 0.5f);
        }
        else
        {
            MarketNotifications.RaiseDecorateEditorMode(false);
            MarketDecorateEditorTools.instance.Close();
            CameraFollow(gameObject);
        }
    }

    /// <summary>
    /// 摆放所有该类型饰品
    /// </summary>
    public void setDecorationAll()
    { 
        //当前选择的饰品应该放置的容器ID列表
        if (m_DecorateConf.kind == (int)DecorateType.Floor)
        {
            // Place-all dispatch by kind; unknown kinds do nothing.
            DecorationAll(arrFloorContainer, floorPrefab);
        }
        else if (m_DecorateConf.kind == (int)DecorateType.Wall)
        {
            DecorationAll(arrWallContainer, wallPrefab);
        }
        else if (m_DecorateConf.kind == (int)DecorateType.Guajian)
        {
            DecorationAll(arrGuaContainer, guaJianPrefab);
        }
        else if (m_DecorateConf.kind == (int)DecorateType.Baijian)
        {
            DecorationAll(arrBaiContainer, baiJianPrefab);
        }
    }

    /// <summary>
    /// 将多个饰品放置到对应容器中
    /// </summary>
    private void DecorationAll(GameObject[] arrContainers, GameObject prefab)
    {
        // Targets every container in the array that is empty or holds another decoration. When
        // stock covers every target, all are filled at once. Otherwise the shortfall is bought
        // after a confirmation dialog. Example: 5 targets and 2 in stock give need 3; with a cost
        // amount of 10 the player needs 30 of that currency.
        List<int> lstContainerID = GetContainer(m_DecorateConf.id, arrContainers);
        int curSum = SuperMarketMgr.Instance.GetDecorateCount(m_DecorateConf.id);
        if (curSum >= lstContainerID.Count)
        {
            m_DecorateConf.DecorateAccount += lstContainerID.Count;
            for (int index = 0; index < lstContainerID.Count; index++)
            {
                // Only the first child of a target is returned to stock and replaced.
                if (arrContainers[lstContainerID[index]].transform.childCount != 0)
                {
                    GameObject decorateObj = arrContainers[lstContainerID[index]].transform.GetChild(0).gameObject;
                    SuperMarketMgr.Instance.AddDecorate(decorateObj.GetComponent<DecorateItem>().decorateConf.id, 1);
                    DestroyImmediate(decorateObj);
                }
                GameObject go = NGUITools.AddChild(arrContainers[lstContainerID[index]], prefab);
                go.GetComponent<DecorateItem>().Populate(m_DecorateConf, lstContainerID[index]);
                SuperMarketMgr.Instance.RemoveDecorate(m_DecorateConf.id, 1);
                SaveDecorateData((DecorateType)(m_DecorateConf.kind), lstContainerID[index], m_DecorateConf.id);
            }

            MarketNotifications.RaiseDecorateEditorMode(false);
            MarketDecorateEditorTools.instance.Close();
        }
        else
        {
            // Shortfall between target count and owned stock; it is always positive here because
            // curSum is below the target count.
            int need = lstContainerID.Count - curSum;
            if (InventoryHelper.Currency.GetCount(m_DecorateConf.cost.key) >= need * m_DecorateConf.cost.amount)
            {
                // Runs only if the dialog confirms; it reads the m_DecorateConf field when it
                // runs, not when it was created, while need, curSum and the target list are fixed
                // values captured now.
                System.Action callback = () =>
                {
                    InventoryHelper.Currency.Remove(m_DecorateConf.cost.key, need * m_DecorateConf.cost.amount, "DecorationAll");
                    SuperMarketMgr.Instance.CountForDecorate(m_DecorateConf.cost.key, need * m_DecorateConf.cost.amount);
                    // Owned stock is taken in one call of curSum; the bought units are spent
                    // directly and never enter stock, while replaced items are still returned one
                    // by one.
                    SuperMarketMgr.Instance.RemoveDecorate(m_DecorateConf.id, curSum);
                    m_DecorateConf.DecorateAccount += lstContainerID.Count;
                    for (int index = 0; index < lstContainerID.Count; index++)
                    {
                        m_DecorateConf.DecorateAccount += lstContainerID.Count;
                        if (arrContainers[lstContainerID[index]].transform.childCount != 0)
                        {
                            GameObject decorateObj = arrContainers[lstContainerID[index]].transform.GetChild(0).gameObject;
                            SuperMarketMgr.Instance.AddDecorate(decorateObj.GetComponent<DecorateItem>().decorateConf.id, 1);
                            DestroyImmediate(decorateObj);
                        }
                        GameObject go = NGUITools.AddChild(arrContainers[lstContainerID[index]], prefab);
                        go.GetComponent<DecorateItem>().Populate(m_DecorateConf, lstContainerID[index]);
                        SaveDecorateData((DecorateType)(m_DecorateConf.kind), lstContainerID[index], m_DecorateConf.id);
                    }

                    MarketNotifications.RaiseDecorateEditorMode(false);
                    MarketDecorateEditorTools.instance.Close();
                    SVGameManager.Instance.SaveUserBlob(true);
                    SocialNet.SendUserInfo();
                };

                // Nothing is charged or placed until the dialog invokes the callback.
                DecorationConfirmDialog.ShowDecorationConfirmDialog(need, m_DecorateConf, callback);
            }
            else
            {
                SVEngineNotifications.RaiseNeedMorePremiumCurrency("", "", need * m_DecorateConf.cost.amount, null, false, m_DecorateConf.cost.key);
            }
        }
    }

    /// <summary>
    /// 清空所有加载的饰品
    /// </summary>
    public void ClearAllDecoration()
    {       
        // Destroys every child of all four container arrays and wipes the load records and stock
        // counts in SuperMarketMgr; nothing is returned to stock. Destroy is deferred to the end
        // of the frame, so childCount stays the same while these loops run.
        for (int i = 0; i < arrFloorContainer.Length; i++)
        {
            for (int j = 0; j < arrFloorContainer[i].transform.childCount; j++)
            {
                Destroy(arrFloorContainer[i].transform.GetChild(j).gameObject);
            }
        }

        for (int i = 0; i < arrWallContainer.Length; i++)
        {
            for (int j = 0; j < arrWallContainer[i].transform.childCount; j++)
            {
                Destroy(arrWallContainer[i].transform.GetChild(j).gameObject);
            }
        }       

        for (int i = 0; i < arrGuaContainer.Length; i++)
        {
            for (int j = 0; j < arrGuaContainer[i].transform.childCount; j++)
            {
                Destroy(arrGuaContainer[i].transform.GetChild(j).gameObject);
            }
        }        

        for (int i = 0; i < arrBaiContainer.Length; i++)
        {
            for (int j = 0; j < arrBaiContainer[i].transform.childCount; j++)
            {
                Destroy(arrBaiContainer[i].transform.GetChild(j).gameObject);
            }
        }

        SuperMarketMgr.Instance.decorateLoadDatas.Clear();
        SuperMarketMgr.Instance.decorateNumDatas.Clear();
    }

    /// <summary>
    /// 存储饰品的加载信息
    /// </summary>
    public void SaveDecorateData(DecorateType type, int containerId, int decorateId)
    {
        // Key encoding: (kind + 1) * 1000 + container index. Example: an enum value of 1 with
        // container 7 gives 2007, which RestoreDecorations splits back into 2007 / 1000 = 2 and
        // 2007 % 1000 = 7; the split holds only for indices below 1000.
        int tmp = ((int)type + 1) * 1000 + containerId;
        List<MarketDeoLoadData> _Datas = SuperMarketMgr.Instance.decorateLoadDatas;
        MarketDeoLoadData _deoLoadData = new MarketDeoLoadData(tmp, decorateId);

        // Works as an upsert: an existing record with the same key gets the new decoration id,
        // else a record is appended, so each key has at most one record.
        if (_Datas.Count == 0)
        {
            SuperMarketMgr.Instance.decorateLoadDatas.Add(_deoLoadData);
        }
        else
        {
            for (int i = 0; i < _Datas.Count; i++)
            {
                if (_Datas[i].ContainerId == _deoLoadData.ContainerId)
                {
                    _Datas[i].DecorateId = _deoLoadData.DecorateId;
                    return;
                }
            }
            _Datas.Add(_deoLoadData);
        }
    }

    /// <summary>
    /// 清除饰品的加载信息
    /// </summary>
    public void ClearDecorateData(DecorateType type, int containerId)
    {
        // Builds the key the same way as SaveDecorateData and removes records carrying it.
        int tmp = ((int)type + 1) * 1000 + containerId;
        List<MarketDeoLoadData> _Datas = SuperMarketMgr.Instance.decorateLoadDatas;
        if (_Datas != null && _Datas.Count > 0)
        {
            for (int i = 0; i < _Datas.Count; i++)
            {
                if (tmp == _Datas[i].ContainerId)
                {
                    _Datas.Remove(_Datas[i]);
                }
            }
        }
    }

    /// <summary>
    /// 加载已保存的饰品
    /// </summary>
    private void RestoreDecorations(DecorateType type)
    {
        // In visit mode the visited market's records are read, otherwise the player's own. Each
        // record of this kind is turned back into a prefab child populated with the conf looked up
        // by its id; stock counts are not touched.
        GameObject[] containers = null;
        GameObject decoratePrefab = null;
        List<MarketDeoLoadData> _Datas = null;
        if (MarketHud.isVisitMode)
        {
            _Datas = SuperMarketMgr.Instance.someoneDecorateLoadDatas;
        }
        else
        {
            _Datas = SuperMarketMgr.Instance.decorateLoadDatas;
        }
        if (_Datas != null && _Datas.Count > 0)
        {
            foreach (MarketDeoLoadData item in _Datas)
            {
                //取出属于该类型的Data
                if (item.ContainerId / 1000 == (int)type + 1)
                {
                    // The remainder is the container index, e.g. 7 for key 2007.
                    int containerId = item.ContainerId % 1000;
                    switch (type)
                    {
                        case DecorateType.Floor:
                            containers = arrFloorContainer;
                            decoratePrefab = floorPrefab;
                            break;
                        case DecorateType.Wall:
                            containers = arrWallContainer;
                            decoratePrefab = wallPrefab;
                            break;
                        case DecorateType.Guajian:
                            containers = arrGuaContainer;
                            decoratePrefab = guaJianPrefab;
                            break;
                        case DecorateType.Baijian:
                            containers = arrBaiContainer;
                            decoratePrefab = baiJianPrefab;
                            break;
                        default:
                            break;
                    }
                    // A saved index beyond this scene's array is skipped instead of indexing out
                    // of range.
                    if (containerId >= containers.Length)
                    {
                        continue;
                    }
                    // Destroy is deferred, so an old child stays until the frame ends, next to the
                    // newly added one.
                    if (containers[containerId].transform.childCount != 0)
                    {
                        for (int i = 0; i < containers[containerId].transform.childCount; i++)
                        {
                            Destroy(containers[containerId].transform.GetChild(i).gameObject);
                        }
                    }

                    GameObject go = NGUITools.AddChild(containers[containerId], decoratePrefab);
                    DecorateItem item1 = go.GetComponent<DecorateItem>();

                    MarketDecorateConf _conf = MarketConfManager.instance.GetMarketDecoration(item.DecorateId);
                        
                    if (item1 != null)
                    {
                        item1.Populate(_conf, containerId);
                    }
                }
            }
        }
    }

    /// <summary>
    /// True as soon as any container in the whole array has no children, regardless of which
    /// containers the current level uses.
    /// </summary>
    private bool containerEmpty(GameObject[] arrContainer)
    {
        bool isEmpty = false;
        for (int i = 0; i < arrContainer.Length; i++)
        {
            if (arrContainer[i].transform.childCount == 0)
            {
                isEmpty = true;
                break;
            }
        }
        return isEmpty;
    }

    #region 辅助方法
    /// <summary>
    /// Returns the index of the first smallest value; an empty list makes Min throw
    /// InvalidOperationException.
    /// </summary>
    public int GetListMinValue(List<float> list)
    {
        return list.IndexOf(list.Min());
    }

    /// <summary>
    /// Collects the indices of containers that are empty or whose first child holds another
    /// decoration. Example: containers empty, id 5, id 7 with decorateID 5 give 0 and 2.
    /// </summary>
    public List<int> GetContainer(int decorateID, GameObject[] arrContainers)
    {
        //当前选择的饰品需要放置的容器ID列表
        List<int> lstContainerID = new List<int>();

        for (int i = 0; i < arrContainers.Length; i++)
        {
            if (arrContainers[i].transform.childCount == 0)
            {
                lstContainerID.Add(i);
            }
            else if (arrContainers[i].transform.GetChild(0).GetComponent<DecorateItem>().decorateConf.id != decorateID)
            {
                lstContainerID.Add(i);
            }
        }
        return lstContainerID;
    }

    /// <summary>
    /// Returns 1 when the id's position in the level's list for this type is below
    /// MarketConst.rightWall, else -1; an id missing from the list has position -1 and is compared
    /// the same way.
    /// </summary>
    public int GetDirByContainerID(int id, DecorateType type)
    {
        List<int> list = MarketConfManager.instance.GetContainerIdByMarketLevel((int)MarketHud.cur_level, (int)type);
        if (list.IndexOf(id) < MarketConst.rightWall) return 1;
        return -1;
    }

    /// <summary>
    /// When no MarketSpringBg exists yet, one is added to the MarketDragBg object if one is found;
    /// the second check then decides whether a pan can run. The remaining DoAction arguments are
    /// fixed here.
    /// </summary>
    public void CameraFollow(GameObject target, float second = 0.5f, bool lockTarget = false)
    {
        if (MarketSpringBg.instance == null)
        {
            MarketDragBg fu = GameObject.FindObjectOfType<MarketDragBg>();
            if (fu != null) fu.gameObject.AddComponent<MarketSpringBg>();
        }
        if (MarketSpringBg.instance != null)
        {
            MarketSpringBg.instance.DoAction(target, second, lockTarget, null, false, 2f, 1.1f);
        }
    }

    /// <summary>
    /// Walks the level's container list for the selected kind from curContainerID's position to the
    /// end, then again from the start, so the current container itself is checked first. If any
    /// container is empty it returns the first empty one found; else, if any holds another
    /// decoration, the first such one; else -1. Example: list 3, 4, 5, 6 starting at 5 with only 3
    /// empty finds nothing in 5 or 6 and wraps to return 3.
    /// </summary>
    public int GetNextContainerID(int curContainerID, GameObject[] arrContainers)
    {
        int curMarketLevel = (int)SuperMarketMgr.Instance.mMarketLevel;
        List<int> list = MarketConfManager.instance.GetContainerIdByMarketLevel(curMarketLevel, m_DecorateConf.kind);
        int curIndex = list.IndexOf(curContainerID);
        if (containerEmpty(arrContainers))
        {
            for (int i = curIndex; i < list.Count; i++)
            {
                GameObject container = arrContainers[list[i]];
                if (container.transform.childCount.Equals(0))
                {
                    return list[i];
                }
            }

            for (int i = 0; i < list.Count; i++)
            {
                GameObject container = arrContainers[list[i]];
                if (container.transform.childCount.Equals(0))
                {
                    return list[i];
                }
            }
            return -1;
        }
        else if (differentDecorate(arrContainers))
        {
            for (int i = curIndex; i < list.Count; i++)
            {
                GameObject container = arrContainers[list[i]];
                GameObject containerChild = container.transform.GetChild(0).gameObject;
                DecorateItem item = containerChild.GetComponent<DecorateItem>();
                MarketDecorateConf conf = item.decorateConf;
                if (conf.id != m_DecorateConf.id)
                {
                    return list[i];
                }
            }

            for (int i = 0; i < list.Count; i++)
            {
                GameObject container = arrContainers[list[i]];
                GameObject containerChild = container.transform.GetChild(0).gameObject;
                DecorateItem item = containerChild.GetComponent<DecorateItem>();
                MarketDecorateConf conf = item.decorateConf;
                if (conf.id != m_DecorateConf.id)
                {
                    return list[i];
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// True when any container's first child holds a decoration other than the selected one; every
    /// container must have a child, which its caller guarantees.
    /// </summary>
    private bool differentDecorate(GameObject[] arrContainers)
    {
        for (int i = 0; i < arrContainers.Length; i++)
        {
            GameObject containerChild = arrContainers[i].transform.GetChild(0).gameObject;
            DecorateItem item = containerChild.GetComponent<DecorateItem>();
            if (item.decorateConf.id != m_DecorateConf.id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 通过位置获取Vector
    /// </summary>
    public Vector3 GetVector(string strVector = "0,0,0", bool mirror = false)
    {
        // Parses "x,y,z" as integers; mirror negates x, and any other number of parts yields zero.
        // Example: "10,-5,0" with mirror gives (-10, -5, 0). Non-integer parts such as "1.5" make
        // Convert.ToInt32 throw FormatException.
        Vector3 v = Vector3.zero;
        string[] _str = strVector.Split(',');

        if (_str != null && _str.Length == 3)
        {
            int x = System.Convert.ToInt32(_str[0]);
            int y = System.Convert.ToInt32(_str[1]);
            int z = System.Convert.ToInt32(_str[2]);
            if (mirror)
            {
                v = new Vector3(-x, y, z);
            }
            else
            {
                v = new Vector3(x, y, z);
            }

        }
        return v;
    }
    #endregion end 辅助方法
    /// <summary>
    /// 初始化放置区域，对应摆放容器
    /// </summary>
    private void initPlacementArea()
    {
        // One hint per Baijian container, copied to that container's local position; the parent
        // starts hidden and is shown only by the two callbacks below.
        for (int i = 0; i < arrBaiContainer.Length; i++)
        {
            GameObject _go = NGUITools.AddChild(ablePlaceContainer, ablePlacePrefab);
            _go.transform.localPosition = arrBaiContainer[i].transform.localPosition;
        }

        ablePlaceContainer.SetActive(false);
    }

    /// <summary>
    /// Hints follow editor mode only while the selected decoration is a Baijian; with no selection
    /// the event is ignored.
    /// </summary>
    private void EditorModeCallback(bool isEditor)
    {
        if (m_DecorateConf == null) return;
        if (m_DecorateConf.kind == (int)DecorateType.Baijian)
        {
            ablePlaceContainer.SetActive(isEditor);
        }
    }

    /// <summary>
    /// Uses the kind of the item passed in, not the current selection, to decide whether the hints
    /// are toggled.
    /// </summary>
    private void EnterPlaceCallback(bool enter, DecorateItem item)
    {
        if (item.decorateConf.kind == (int)DecorateType.Baijian)
        {
            ablePlaceContainer.SetActive(enter);
        }
    }
}
