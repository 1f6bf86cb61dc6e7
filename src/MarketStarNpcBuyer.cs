/*
 * Drives a special buyer NPC that is bound to a star-NPC task item through Setup. Setup must run
 * before Start, because Start, the config getters and the model loading all read that item. Start
 * removes the buyer when there is no supermarket; otherwise it places a buyer whose task is before
 * Visited at a spawn waypoint and starts the inherited procedure. StartLogic then enters either
 * the entering or the paying state at frame end. The inherited bubble and click-bubble hooks are
 * emptied, and this class offers its own text-only bubble instead.
 */
using UnityEngine;

public class MarketStarNpcBuyer : MarketNpcBuyer, INPCStroll
{
	/// <summary>
	/// Assigned in Awake, so it refers to the star buyer that woke most recently.
	/// </summary>
	public static MarketStarNpcBuyer instance;

    public UISprite NPCNameText;

    MarketStarNpcTaskItem taskItem;

    public const string questEndStr = "QST_FTUE_SuperMarket_StarNpc_1";

    public Transform[] FanSurround;

    /// <summary>
    /// Name of the scene object used as the spawn waypoint for tasks that have not reached Visited.
    /// </summary>
    public string bornPoint = "nearpos1";

	public float FTUESpeedUp = 1f;

    public float strollTime = 20f;

    #region Override MonoBehaviour

    public override void Awake()
    {
        base.Awake();

        instance = this;
    }

    #endregion

    #region PublicMethods

    /// <summary>
    /// Reads the NPC id from the task item bound by Setup.
    /// </summary>
    public int getStarNpcId()
    {
        return taskItem.NpcID;
    }

    public override void Start()
    {
        // Subscribes before the supermarket check, so a buyer destroyed early still gets
        // unsubscribed in OnDestroy.
        MarketNotifications.DecorateEditorMode += DecorateEditorModeCallback;

        if (SuperMarket.Instance == null)
        {
            Destroy(gameObject);
            return;
        }

        // Tasks before Visited start at the born waypoint; later task states keep the current
        // position.
        if (taskItem.TaskState < StarNpcTaskState.Visited)
        {
            currentPoint = GameActionUtils.FindObjectByName(bornPoint).GetComponent<MarketPathWaypoint>();
            transform.position = currentPoint.transform.position;
        }
        StartProcedure(string.Empty);
    }

    public void OnDestroy()
    {
        // Calls the manager's ResetRuning on every destroy, including the early destroy in Start.
        MarketStarNpcManager.instance.ResetRuning();

        MarketNotifications.DecorateEditorMode -= DecorateEditorModeCallback;
    }

    void DecorateEditorModeCallback(bool isDecorate)
    {
        var renderers = this.transform.GetComponentsInChildren<Renderer>();
        var spriteComponents = this.transform.GetComponentsInChildren<UISprite>();
        var labelComponents = this.transform.GetComponentsInChildren<UILabel>();

        foreach (var render in renderers)
        {
            render.enabled = !isDecorate;
        }

        foreach (var sprite in spriteComponents)
        {
            sprite.enabled = !isDecorate;
        }

        foreach (var lab in labelComponents)
        {
            lab.enabled = !isDecorate;
        }
    }

    public MarketStarNpcConf getNpcConfig()
    {
        return taskItem.npcConfig;
    }

    public bool getNpcPaused()
    {
        return taskItem.pause;
    }

    /// <summary>
    /// Binds the task item and shows the NPC's name icon when a name sprite is assigned. It then
    /// picks the shelf to walk to.
    /// </summary>
    public void Setup(MarketStarNpcTaskItem item)
    {
        taskItem = item;

        if (NPCNameText != null)
        {
            NPCNameText.atlas = SVUIManager.Instance.GetAtlasForSpriteName(item.npcConfig.nameIcon, null);
            NPCNameText.SetSprite(item.npcConfig.nameIcon);
        }
        RetargetTargetShelf();
    }

    void RetargetTargetShelf()
    {
        // Starts from the configured preferred goods, then gathers shelves of the same kind and
        // shelves currently set to that exact goods id.
        targetBuy = MarketConfManager.instance.markeGoods.Find(v => v.id == taskItem.npcConfig.preferecesItem);
        var shelfForKind = SuperMarket.Instance.shelfList.FindAll(v => v.shelfOffer.kind == targetBuy.kind);

        // Select the shelf which has the target goods.
        var shelfForGoods = SuperMarket.Instance.shelfList.FindAll(v => v.shelfOffer.cur_goodId == targetBuy.id);

        targetShelf = null;
        var remainNum = 0;
        // Keeps the stocked shelf with the most remaining goods; for example, shelves with 3 and 7
        // left pick the 7. The count starts at 0, so an empty shelf never wins.
        foreach (var shelf in shelfForGoods)
        {
            if (shelf.cur_GoodsOffer == null)
            {
                continue;
            }

            var newNum = shelf.cur_GoodsOffer.remainNum;
            if (newNum > remainNum)
            {
                remainNum = newNum;
                targetShelf = shelf;
                targetBuy = targetShelf.cur_GoodsConf;
            }
        }

        // When no matching shelf has stock, DetermineTargetWayPoint receives the same-kind and
        // same-goods lists to choose the target instead.
        if (targetShelf == null)
        {
            DetermineTargetWayPoint(shelfForKind, shelfForGoods);
        }

        targetPoint = targetShelf.wayPoint;
    }

    public void StartLogic(StarNpcTaskState starNpcTaskState)
    {
        // Defers to frame end, then clears both payment flags. Tasks before Visited enter
        // StarBuyerEnter, and later ones go straight to StarBuyerPay.
        CoroutineHelper.StartYieldWaitFrameEndCallback(() =>
        {
            if (starNpcTaskState < StarNpcTaskState.Visited)
            {
                hasPay = false;
                payQueue = false;
                cur_State = new StarBuyerEnter();
                cur_State.Enter(this);
            }
            else
            {
                hasPay = false;
                payQueue = false;
                cur_State = new StarBuyerPay();
                cur_State.Enter(this);
            }
        });
    }

    public void SetTaskState(StarNpcTaskState starNpcTaskState)
    {
        taskItem.TaskState = starNpcTaskState;
    }

    #endregion

    #region Override MarketNpcBuyer

    protected override void LoadNpcBuyer()
    {
        // Loads the model from the prefab path in the task's config and hands it to LoadComplete.
        LoadComplete(SVAssetManager.Load<GameObject>(taskItem.npcConfig.prefab));
    }

    protected override void ModelInitEnd()
    {
        // Replaces the Inspector strollTime with the configured value once the model is set up.
        strollTime = getNpcConfig().strollTime;
        speed *= 1;
        animSpeed *= 1;
    }

    /// <summary>
    /// Empty override that drops every inherited bubble request, so only the string overload below
    /// shows text.
    /// </summary>
    public override void ShowBubble(NpcBubbleType npcType, NpcBubbleKey key, bool showText, string spriteName, bool showIcon, int odds = 40, float bubbleExitsTime = 3, string xxxContent = "")
    {
        // Override StarNPCBuyer show bubble.
    }

    /// <summary>
    /// Shows the given text with no icon and tweens the bubble in over 0.22 seconds; bubbleShowTick
    /// is set to the display time, which defaults to 3.
    /// </summary>
    public void ShowBubble(string text, float bubbleExitsTime = 3)
    {
        bubbleShowTick = bubbleExitsTime;
        Bubble.gameObject.SetActive(true);
        string str = text;
        Bubble.ShowTip(str, true);
        Bubble.ShowIcon(string.Empty, false);
        MarketTools.TweenIn(Bubble.gameObject, Bubble.transform.localScale, 0.22f, null, null);
    }

    /// <summary>
    /// Left empty, so clicking the star buyer shows no inherited click bubble.
    /// </summary>
    public override void TryShowClickBubble()
    {
    }

    #endregion

    #region Override Monobehaviour

    protected override void Update()
    {
        base.Update();

        // While the manager reports a star NPC in the market, each frame also refreshes the fans'
        // click bubbles.
        if (MarketStarNpcManager.isStarNpcInMarket)
        {
            MarketStarNpcManager.UpdateFanClickBubble();
        }
    }

    #endregion

    #region Other Methods

    /// <summary>
    /// Exposes strollTime, which ModelInitEnd overwrites from config.
    /// </summary>
    public float StrollTime
    {
        get { return strollTime; }
        set
        {
            strollTime = value;
        }
    }

    #endregion
}
