/*
 * Drives one wandering market customer. Start, or PopOutPool for a reused object, picks a spawn
 * and exit point. StartProcedure rolls gender and speed, and LoadComplete instantiates the avatar
 * and enters PedestrianWander. FixedUpdate then calls Process on cur_State, and the walking states
 * install their successors themselves. Update counts down the speech-bubble timer set by the
 * ShowBubble overloads. PedestrianGotoShop, also defined here, walks the customer from its current
 * waypoint to the chosen shop's waypoint and then hands over to PedestrianShop.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MarketNpcPedestrain : MonoBehaviour, ICharacter
{
    /// <summary>
    /// 坐标transfrom
    /// </summary>
    public Transform Tran;

    /// <summary>
    /// 动画组件
    /// </summary>
    public Animation Anim;

    /// <summary>
    /// 角色父对象
    /// </summary>
    public Transform AvatarParent;

    /// <summary>
    /// 气泡
    /// </summary>
    public MarketNpcBubble Bubble;
    
    /// <summary>
    /// 玩家实例
    /// </summary>
    public GameObject AnimAvatar;

    /// <summary>
    /// 扫描得到的动画
    /// </summary>
    public List<AnimationClip> listClips;

    /// <summary>
    /// 上一个状态
    /// </summary>
    public IPedestrianState pre_State;

    /// <summary>
    /// 当前状态
    /// </summary>
    public IPedestrianState cur_State;

    /// <summary>
    /// 速度
    /// </summary>
    public float speed = 20f;

    /// <summary>
    /// 人物动画速度
    /// </summary>
    public float animSpeed = 1f;

    public string suitStr;

    /// <summary>
    /// 0 or 1, rolled 50/50 in StartProcedure. It chooses the avatar prefab and suit, and the
    /// wander state's GoAhead resets walk-clip speed only for 0.
    /// </summary>
    public int gender { get; set; }

    /// <summary>
    /// 出生点
    /// </summary>
    public MarketWaypoint bornPoint;

    /// <summary>
    /// 上一路点
    /// </summary>
    public MarketPathWaypoint prePoint;

    /// <summary>
    /// 当前路点
    /// </summary>
    public MarketPathWaypoint currentPoint;

    /// <summary>
    /// 目标路点
    /// </summary>
    public MarketWaypoint targetPoint;

    /// <summary>
    /// 影子
    /// </summary>
    public GameObject shadow; 

    /// <summary>
    /// 目标货柜
    /// </summary>
    public MarketShopControl targetShop;

    /// <summary>
    /// 是否购买成功
    /// </summary>
    public bool buySuccess = false;

    /// <summary>
    /// 气泡显示计时器
    /// </summary>
    [HideInInspector]
    public float bubbleShowTick = 0f;

    /// <summary>
    /// 行人角色预设资源
    /// </summary>
    private string npcPedestrainPrefab;
    private string rolePedestrainPrefab;

    /// <summary>
    /// 当前角色数量
    /// </summary>
    public static int npcPedestrainrNumber = 0;

    private void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // Subscribed before the early exit below; OnDestroy removes the handler, so a destroyed
        // customer stops receiving decorate-mode events.
        MarketNotifications.DecorateEditorMode += DecorateEditorModeCallback;
        //游戏外 禁止载入 随机行为
        if (SuperMarket.Instance == null)
        {
            // Without a running supermarket the customer removes itself and also lowers the shared
            // static customer count by one.
            GameObject.Destroy(this.gameObject);
            MarketNpcPedestrain.npcPedestrainrNumber--;
            return;
        }
        // Spawn and exit must be chosen before the position is taken from bornPoint. The customer
        // is parented under Huojia because the states compare its localPosition with waypoint
        // localPositions.
        SelectBornAndTargetPoint();
        this.transform.parent = MarketPathMgr.Instance.Huojia;

        this.transform.position = bornPoint.transform.position;
        StartProcedure();
    }

    public void OnDestroy()
    {
        MarketNotifications.DecorateEditorMode -= DecorateEditorModeCallback;
    }

    /// <summary>
    /// 装修模式隐藏顾客
    /// </summary>
    /// <param name="isDecorate"></param>
    private void DecorateEditorModeCallback(bool isDecorate)
    {
        // Hides or shows every Renderer, UISprite and UILabel below this customer by toggling the
        // components rather than the objects, so Update and FixedUpdate keep running during
        // decoration.
        Renderer[] renderers = transform.GetComponentsInChildren<Renderer>();
        UISprite[] Sprites = transform.GetComponentsInChildren<UISprite>();
        UILabel[] Labels = transform.GetComponentsInChildren<UILabel>();

        foreach (Renderer render in renderers)
        {
            render.enabled = !isDecorate;
        }
        foreach (UISprite sprite in Sprites)
        {
            sprite.enabled = !isDecorate;
        }
        foreach (UILabel label in Labels)
        {
            label.enabled = !isDecorate;
        }
    }

    public void ShowBubble()
    {
        // Three seconds of display; Update hides the bubble once bubbleShowTick reaches zero.
        bubbleShowTick = 3f;
        Bubble.gameObject.SetActive(true);
        string content = LanguageConfManager.Instance.GetLanguageStrByKey("ZPShopping");
        Bubble.ShowTip(content, true);
        Bubble.ShowIcon(string.Empty, false);
        MarketTools.TweenIn(Bubble.gameObject, Bubble.transform.localScale, 0.22f, null, null);
    }

    /// <summary>
    /// Shows a configured bubble with a chance of odds out of 100. Random.Range(0,100) yields
    /// 0..99, so odds 40 shows it 40% of the time and odds 100 always shows it. The config string
    /// holds language variants split by '|': index 0 is Chinese, 1 Traditional Chinese, 3 Japanese,
    /// 4 Korean, and 2 is the fallback. Any "XXX" in the chosen variant is replaced by xxxContent
    /// when that is non-empty.
    /// </summary>
    public void ShowBubble(NpcBubbleType npcType, NpcBubbleKey key, bool showText, string spriteName, bool showIcon, int odds = 40, float bubbleExitsTime = 3f, string xxxContent="")
    {
        int current = UnityEngine.Random.Range(0, 100);
        if (current >= odds)
            return;
        bubbleShowTick = bubbleExitsTime;
        Bubble.gameObject.SetActive(true);
        string content = MarketConfManager.instance.GetBubbleContent(npcType, key);

        if (string.IsNullOrEmpty(xxxContent))
        {
            if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
            {
                content = content.Split('|')[0];
            }
            else if (GameCenter.Instance.GameLanguage == SystemLanguage.Japanese && content.Split('|').Length > 3)
            {
                content = content.Split('|')[3];
            }
            //韩文
            else if (GameCenter.Instance.GameLanguage == SystemLanguage.Korean && content.Split('|').Length > 4)
            {
                content = content.Split('|')[4];
            }
            //繁体中文
            else if (GameCenter.Instance.GameLanguage == SystemLanguage.ChineseTraditional && content.Split('|').Length > 1)
            {
                content = content.Split('|')[1];
            }
            else
            {
                content = content.Split('|')[2];
            }
        }
        else
        {
            //中文
            if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
            {
                content = content.Split('|')[0];
                content = content.Replace("XXX", xxxContent);
            }
            //繁体中文
            else if (GameCenter.Instance.GameLanguage == SystemLanguage.ChineseTraditional)
            {
                content = content.Split('|')[1];
                content = content.Replace("XXX", xxxContent);
            }
            else if (GameCenter.Instance.GameLanguage == SystemLanguage.Japanese && content.Split('|').Length > 3)
            {
                content = content.Split('|')[3];
                content = content.Replace("XXX", xxxContent);
            }
            else if (GameCenter.Instance.GameLanguage == SystemLanguage.Korean && content.Split('|').Length > 4)
            {
                content = content.Split('|')[4];
                content = content.Replace("XXX", xxxContent);
            }
            else
            {
                content = content.Split('|')[2];
                content = content.Replace("XXX", xxxContent);
            }
        }
        Bubble.ShowTip(content, showText);
        Bubble.ShowIcon(spriteName, showIcon);
        MarketTools.TweenIn(Bubble.gameObject, Bubble.transform.localScale, 0.22f, null, null);
    }

    /// <summary>
    /// 行人流程开始
    /// </summary>
    public void StartProcedure()
    {
        // Increments the supermarket's counter and uses it in this object's name; a counter value
        // of 5 gives "Pedestrain_5".
        SuperMarket.Instance.npcPedestrainNumber++;
        gameObject.SetActive(true);
        this.gameObject.name = "Pedestrain_" + SuperMarket.Instance.npcPedestrainNumber;
        speed = 78f;
        // Random.Range(0,100) returns 0..99, so values below 50 give gender 0, an even split.
        int NVROrNan = UnityEngine.Random.Range(0, 100);
        if (NVROrNan < 50)
        {
            gender = 0;
            animSpeed = 1;
        }
        else
        {
            gender = 1;
            animSpeed = 1;
        }
        // Burst mode makes movement four times faster (78 to 312) and multiplies animation speed
        // by four to match.
        if(SuperMarket.Mode() == MarketMode.Burst)
        {
            speed = 312f;
            animSpeed *= 4;
        }

        rolePedestrainPrefab = MarketTools.GetRolePrefabByGender(gender);
        string assetbundlePath = "characters.android.unity3d";
        // LoadComplete is called directly with the loaded prefab, so the avatar and wander state
        // exist before StartProcedure returns.
        LoadNpcPedestrain();
    }

    /// <summary>
    /// 行人流程结束
    /// </summary>
    public void EndProcedure()
    {
        // Deactivates the customer, clears its bubble and lowers the static count. Only the avatar
        // instance held in Tran is destroyed, so the customer object itself stays for PopOutPool
        // to reuse.
        gameObject.SetActive(false);
        Bubble.gameObject.SetActive(false);
        Bubble.ShowTip(string.Empty, false);
        Bubble.ShowIcon(string.Empty, false);
        npcPedestrainrNumber--;
        targetShop = null;
        //带走
        GameObject.Destroy(Tran.gameObject);
    }

    void LoadComplete(GameObject obj)
    {
        this.AnimAvatar = obj;
        // obj remains the prefab and is used below only for its scale; the field now holds the new
        // instance.
        AnimAvatar = GameObject.Instantiate(obj) as GameObject;
        AnimAvatar.transform.parent = AvatarParent;
        AnimAvatar.transform.localPosition = Vector3.zero;
        AnimAvatar.transform.localScale = obj.transform.localScale;
        AnimAvatar.transform.localEulerAngles = new Vector3(3, 0, 0);
        this.Anim = AnimAvatar.GetComponent<Animation>();
        // Tran points at the avatar instance, which EndProcedure destroys when the customer
        // leaves.
        this.Tran = AnimAvatar.transform;
        AnimAvatar.name = AnimAvatar.name + "_" + npcPedestrainrNumber;
        AnimAvatar.layer = LayerMask.NameToLayer("UI");
        //修改样式
        PlayerSuitClothHelper.PlayerSuitCloth clothhelper = AnimAvatar.GetComponent<PlayerSuitClothHelper.PlayerSuitCloth>();
        if (clothhelper != null)
        {
            MarketTools.SetNpcSuit(clothhelper, (PlayerSuitClothHelper.Gender)gender);
        }
        // The static count rises here, after the avatar exists. The wander state must start after
        // Anim is set, because the walking states' Enter methods play clips on it.
        npcPedestrainrNumber++;
        cur_State = new PedestrianWander();
        cur_State.Enter(this);
        ShowBubble();
    }

    private void LoadNpcPedestrain()
    {
        string pre_n = "prefabs/characters/" + this.rolePedestrainPrefab;
        LoadComplete(SVAssetManager.Load<GameObject>(pre_n));
    }

    /// <summary>
    /// 行人行为状态
    /// </summary>
    void FixedUpdate()
    {
        // Each physics step advances the current state. cur_State is null after a walk ends, until
        // LoadComplete installs a new wander state.
        if (cur_State != null)
        {
            cur_State.Process(this);
        }
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // Counts down in frame time; after ShowBubble sets 3, the bubble stays about three seconds
        // and is then deactivated.
        if (bubbleShowTick > 0)
        {
            bubbleShowTick -= Time.deltaTime;
        }
        else
        {
            if (Bubble.gameObject.activeSelf)
                Bubble.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 角色实例假回收
    /// </summary>
    public void PushInPool()
    {
        // Finishing a walk goes through EndProcedure instead of destroying the customer;
        // PopOutPool is the matching restart.
        EndProcedure();
    }

    /// <summary>
    /// 角色实例重构(激活假回收--角色对象) 
    /// </summary>
    public void PopOutPool()
    {
        // Reuse path: picks fresh spawn and exit points and moves to the new spawn. StartProcedure
        // then reactivates the object and loads a new avatar.
        SelectBornAndTargetPoint();
        this.transform.position = bornPoint.transform.position;
        speed = 78f;
        if (SuperMarket.Mode() == MarketMode.Burst)
        {
            speed = 312f;
        }
        StartProcedure();
    }

    /// <summary>
    /// 选择出生点和目标点
    /// </summary>
    void SelectBornAndTargetPoint()
    {
        int bornPointIndex = 0;
        List<MarketPedestrianPathText> pathTextList = null;
        MarketPedestrianPathText pathText = null;

        // Rejection sampling: picks a random spawn index and one of its configured paths, and
        // retries while a roll of 0..99 exceeds the path's odds. For example, odds 30 accepts
        // rolls 0..30, 31 in 100. An empty path list throws on indexing, and odds must be zero or
        // more or the loop never ends.
        do
        {
            //获取出生点
            bornPointIndex = UnityEngine.Random.Range(0, SuperMarket.Instance.BornPos.Count);
            //出生点对应的路径数据
            pathTextList = MarketConfManager.instance.GetPedestrainPathTextByBornPoint(bornPointIndex);
            pathText = pathTextList[UnityEngine.Random.Range(0, pathTextList.Count)];
        } while (UnityEngine.Random.Range(0, 100) > pathText.odds);
        //处理路径数组
        string[] targetPointArray = pathText.path.Split('|');
        int targetPointIndex = Convert.ToInt32(targetPointArray[targetPointArray.Length - 1]);
        //更新当前路径
        bornPoint = SuperMarket.Instance.mPedestrianPos[bornPointIndex];
        targetPoint = SuperMarket.Instance.mPedestrianPos[targetPointIndex];
        currentPoint = bornPoint;
    }

    /// <summary>
    /// 商店支付
    /// </summary>
    public void ShopPay(ShopPayCategory category, int payAmount)
    {
        // Only coin payments have an effect. The reward floats slightly above the customer, the
        // amount is added to the player's coins with reason "shopPay", and a coin sound plays.
        if (category == ShopPayCategory.coin)
        {
            Vector3 rewardPosition = transform.position + (Vector3.up * 0.347f);
            FloatingReward.CreateFloatingRewardByItem(rewardPosition, "coin", payAmount, minLabelOffsetY: 0,
                tip: LanguageConfManager.Instance.GetLanguageStrByKey("ExtraMoney"));
            InventoryHelper.Currency.Add("coin", payAmount, "shopPay", false);
            SuperMarket.Instance.PlaySound("jinbi", "Sounds/TinyFarmSound/");
        }
    }
}


/// <summary>
/// 行人去货柜买东西状态
/// </summary>
public class PedestrianGotoShop : IPedestrianState
{
    /// <summary>
    /// The pedestrain entity.
    /// </summary>
    private MarketNpcPedestrain pedestrainEntity;

    /// <summary>
    /// 行人朝向点.
    /// </summary>
    private Transform orientPoint;

    /// <summary>
    /// 行人通过点.
    /// </summary>
    private Transform passPoint;

    /// <summary>
    /// The direction.
    /// </summary>
    public Vector3 direction;

    /// <summary>
    /// 是否到达预定点.
    /// </summary>
    private bool arriveTarget = false;

    /// <summary>
    /// 行人状态动画.
    /// </summary>
    private string npcToShopAnim = "Walk";

    /// <summary>
    /// 路点管理.
    /// </summary>
    private Dictionary<Transform, bool> nodesArrived = new Dictionary<Transform, bool>();

    /// <summary>
    /// 状态机可切换.
    /// </summary>
    public bool canStateChange { get; set; }

    /// <summary>
    /// State
    /// </summary>
    public bool StateChange(ICharacter pedestrianer, float stateLast)
    {
        return canStateChange;
    }

    /// <summary>
    /// 进入预定状态 行人状态进入
    /// </summary>
    public void Enter(ICharacter pedestrian)
    {
        // The walk clip loops at the customer's animation speed. The route runs from currentPoint
        // to the target shop's shopPoint, and each node is added in path order with arrived set to
        // false.
        pedestrainEntity = (MarketNpcPedestrain)pedestrian;
        pedestrainEntity.Anim.CrossFade(npcToShopAnim);
        pedestrainEntity.Anim[npcToShopAnim].wrapMode = WrapMode.Loop;
        pedestrainEntity.Anim[npcToShopAnim].speed = pedestrainEntity.animSpeed;

        MarketPathWaypoint target = pedestrainEntity.targetShop.shopPoint;
        List<MarketPathWaypoint> pathNodes = MarketPathFinder.GetPathNodes(pedestrainEntity, pedestrainEntity.currentPoint, target);

        foreach (MarketPathWaypoint point in pathNodes)
        {
            // Dictionary.Add throws on a repeated key, so the route must not visit a waypoint
            // twice, and a MarketWaypoint target must not already be among the path nodes.
            nodesArrived.Add(point.transform, false);
        }

        passPoint = pedestrainEntity.currentPoint.transform;
        if (target is MarketWaypoint)
        {
            nodesArrived.Add(target.transform, false);
        }

        // SelectNode aims at the first unvisited node; with an empty route it exits straight into
        // the shop state.
        SelectNode();
    }

    /// <summary>
    /// 行人行为处理
    /// </summary>
    public void Process(ICharacter pedestrian)
    {
        if (pedestrainEntity != null)
        {
            Move();
        }
    }

    /// <summary>
    /// 行人状态反初始化
    /// </summary>
    public void Exit(ICharacter pedestrian)
    {
        nodesArrived.Clear();
        nodesArrived = null;
        pedestrainEntity.cur_State = new PedestrianShop();
        pedestrainEntity.cur_State.Enter(pedestrian);
    }

    /// <summary>
    /// 行人路点移动
    /// </summary>
    public void Move()
    {
        // A node counts as reached within 10 units. At speed 78 and a 0.02 s fixed step the
        // customer moves 1.56 units per step, and 6.24 in burst mode. Both steps are small enough
        // to land inside the 20-unit-wide capture zone rather than step over it.
        if (nodesArrived[orientPoint] == false && ArrivedPoint())
        {
            nodesArrived[orientPoint] = true;
            passPoint = orientPoint;
            pedestrainEntity.currentPoint = passPoint.GetComponent<MarketPathWaypoint>();
            // SelectNode may call Exit and replace cur_State; the move below still runs once
            // toward the last node.
            SelectNode();
            MarketPathWaypoint point = orientPoint.GetComponent<MarketPathWaypoint>();

        }

        direction = (orientPoint.localPosition - pedestrainEntity.transform.localPosition).normalized;
        pedestrainEntity.transform.localPosition += (direction * Time.fixedDeltaTime * pedestrainEntity.speed);
    }

    /// <summary>
    /// 行人选择下一路点
    /// </summary>
    public void SelectNode()
    {
        // Takes the first key still marked false in the dictionary's enumeration order, which the
        // route relies on to follow insertion order. When none remain, Exit hands over to
        // PedestrianShop.
        arriveTarget = true;
        foreach (Transform point in nodesArrived.Keys)
        {
            if (nodesArrived[point] == false)
            {
                orientPoint = point;
                arriveTarget = false;
                break;
            }
        }

        if (arriveTarget)
        {
            this.Exit(pedestrainEntity);
            return;
        }

        ComputeDirection();

    }

    /// <summary>
    /// 计算人物方向
    /// </summary>
    public void ComputeDirection()
    {
        // Facing comes from a configured Euler rotation, looked up by the names of the node just
        // passed and the node ahead.
        Vector3 newDir = MarketConfManager.GetPathDirection(passPoint.gameObject.name, orientPoint.gameObject.name);
        pedestrainEntity.AvatarParent.transform.localEulerAngles = newDir;
    }

    /// <summary>
    /// 角色是否到达路点
    /// </summary>
    public bool ArrivedPoint()
    {
        return Vector3.Distance(pedestrainEntity.transform.localPosition, orientPoint.localPosition) <= 10f;
    }
}
