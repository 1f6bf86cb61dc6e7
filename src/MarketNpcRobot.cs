/*
 * Runs one shop robot as a small state machine. Start spawns the model at the robot's birth
 * waypoint and calls RobotRunning, which chooses restocking, sweeping or a plain walk and installs
 * a RobotGotoTarget state. FixedUpdate passes the robot to the current state's Process on every
 * physics step. RobotGotoTarget walks the waypoint path, then swaps in RobotRestock, RobotSweep or
 * RobotIdle. Each of those waits a fixed time and calls RobotRunning again, which closes the loop.
 * The work for a restock or a sweep is stored as a callback before walking and is run by the
 * arrival state's Enter, and every state reads and writes the robot's waypoint, target and
 * animation fields directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class MarketNpcRobot : MonoBehaviour, ICharacter
{
    /// <summary>
    /// Each Awake overwrites this, so with more than one robot it refers to the one that woke last.
    /// </summary>
    public static MarketNpcRobot Instance;

    /// <summary>
    /// Only one state is active at a time; each state's Exit assigns the next state here and enters
    /// it.
    /// </summary>
    public IRobotState CurState;

    /// <summary>
    /// Taken from the spawned model in LoadNpcRobot unless already assigned; every state plays its
    /// clips through it.
    /// </summary>
    [HideInInspector]
    public Animation CurAnim;

    public GameObject robotPrefab;

    public GameObject robotContainer;

    [HideInInspector]
    public MarketPathWaypoint prePoint;

    [HideInInspector]
    public MarketPathWaypoint currentPoint;

    [HideInInspector]
    public MarketPathWaypoint targetPoint;

    [HideInInspector]
    public MarketPathWaypoint orientPoint;

    public MarketGoodConf targetRestockGoods;

    [HideInInspector]
    public MarketShelf targetRestockShelf;

    public MarketRubbish targetSweepRubbish;

    /// <summary>
    /// Set by Restock and invoked by RobotRestock.Enter on arrival; the callback clears itself
    /// first, so it runs at most once.
    /// </summary>
    public System.Action RestockCallback;

    public System.Action SweepCallback;
    
    /// <summary>
    /// Units per second of local-position travel in RobotGotoTarget.Move; StartProcedure raises it
    /// to 100 in SlowMotion mode and 200 in Burst mode, otherwise the inspector value stays.
    /// </summary>
    public float speed = 20f;

    public float animSpeed = 1f;

    [HideInInspector]
    public float bubbleShowTick;

    public MarketNpcBubble Bubble;

    private bool allowSweep = true;

    public int gender { get; set; }

    public bool AllowRestock
    {
        get { return SuperMarket.Instance.allowRestock; }
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Only a robot that has no state yet spawns its model and starts the cycle; the
        // editor-mode subscription is removed again in OnDestroy.
        if (CurState == null)
            StartProcedure();
        MarketNotifications.DecorateEditorMode += DecorateEditorModeCallback;
    }

    void Update()
    {
        // Counts down per frame and hides the bubble at zero; the activeSelf check avoids calling
        // SetActive every frame.
        if (bubbleShowTick > 0)
        {
            bubbleShowTick -= Time.deltaTime;
        }
        else if (Bubble.gameObject.activeSelf)
        {
            Bubble.gameObject.SetActive(false);
        }
    }

    void FixedUpdate()
    {
        // Unity returns the fixed step from Time.deltaTime inside FixedUpdate, so the timers in
        // the idle, restock and sweep states also count in fixed steps.
        if (CurState != null)
            CurState.Process(this);
    }

    void OnDestroy()
    {
        MarketNotifications.DecorateEditorMode -= DecorateEditorModeCallback;
    }

    void StartProcedure()
    {
        gameObject.SetActive(true);
        gameObject.name = "Market-Robot";
        // At 200 units per second a node 100 units away is reached in half a second; animSpeed
        // scales the clip playback to match.
        if (SuperMarket.Mode() == MarketMode.SlowMotion)
        {
            speed = 100f;
            animSpeed = 1f;
        }
        else if (SuperMarket.Mode() == MarketMode.Burst)
        {
            speed = 200f;
            animSpeed = 2f;
        }
        LoadNpcRobot();
    }

    void LoadNpcRobot()
    {
        GameObject robot = Instantiate(robotPrefab) as GameObject;
        // The model sits at the container's origin, so rotating robotContainer (as
        // ComputeDirection and the arrival states do) turns the model without moving it.
        robot.transform.parent = robotContainer.transform;
        robot.transform.localScale = robotPrefab.transform.localScale;
        robot.transform.localPosition = Vector3.zero;
        robot.SetActive(true);
        if (CurAnim == null)
        {
            CurAnim = robot.GetComponent<Animation>();
        }
        // The first path always starts from the market's birth waypoint.
        currentPoint = SuperMarket.Instance.robotBornPos;
        transform.position = currentPoint.transform.position;
        RobotRunning();
    }

    /// <summary>
    /// Restock wins when no blocking panel is open and restock details exist; otherwise the robot
    /// sweeps when rubbish is waiting, and else it walks. Every branch ends by entering a new
    /// state, so this is the hub each finished state returns to.
    /// </summary>
    public void RobotRunning()
    {
        if (RestockCondition() && CanRestock())
            Restock();
        else
        {
            if (CanSweep())
                Sweep();
            else
                Walk();
        }
    }

    public void Restock()
    {
        // Rebuilds the restock details, then asks for the one near the robot's current waypoint;
        // with none found it falls back to RobotRunning to choose again.
        SuperMarket.Instance.InitAutoRestockDetails();
        AutoRestockDetail detail = SuperMarket.Instance.GetAutoRestockDetailNear(this, this.currentPoint);
        if (detail != null)
        {
            targetRestockShelf = detail.TargetShelf;
            targetRestockGoods = detail.TargetGoods;
            // Runs on arrival, some time later, so it rechecks that the shelf is still empty
            // (cur_goodId -1, state NONE) and that no blocking panel has opened before it takes
            // any goods from storage.
            RestockCallback = () =>
            {
                RestockCallback = null;
                if (targetRestockShelf.shelfOffer != null && targetRestockShelf.shelfOffer.cur_goodId == -1 &&
                    targetRestockShelf.shelfOffer.state == MarketShelfState.NONE && RestockCondition())
                {
                    MarketShelfGoodData goodData = SuperMarketMgr.GetGoodData2ShelfData(targetRestockGoods.id, targetRestockShelf.shelfConf.id);
                    if (goodData != null)
                    {
                        // The shelf is filled with the count storage reports as removed, which can
                        // be below goodData.totalNum; a count of 0 leaves the shelf untouched.
                        int realRestockCount = StoreHouseManager.removeFromStorage(targetRestockGoods, goodData.totalNum);
                        if (realRestockCount > 0)
                            targetRestockShelf.RestockFromStorage(targetRestockGoods, goodData, realRestockCount);
                    }
                }
            };
            targetPoint = targetRestockShelf.wayPoint;
            CurState = new RobotGotoTarget(RobotTargetType.Restock);
            CurState.Enter(this);
        }
        else
            RobotRunning();
    }

    public void Sweep()
    {
        List<MarketRubbish> rubbishes = SuperMarket.Instance.marketRubbishPool;
        if (rubbishes != null && rubbishes.Count > 0)
        {
            // Integer Random.Range excludes its upper bound, so with 3 pieces of rubbish the index
            // is 0, 1 or 2.
            targetSweepRubbish = rubbishes[Random.Range(0, rubbishes.Count)];
            if (targetSweepRubbish != null)
            {
                // Invoked by RobotSweep.Enter once the robot reaches the rubbish's waypoint.
                SweepCallback = () =>
                {
                    SweepCallback = null;
                    targetSweepRubbish.SweepByRobot();
                };
                targetPoint = targetSweepRubbish.wayPoint;
                CurState = new RobotGotoTarget(RobotTargetType.Sweep);
                CurState.Enter(this);
            }
        }
        else
            RobotRunning();
    }

    public void Walk()
    {
        targetPoint = SuperMarket.Instance.GetRobotWalkWayPoint();
        // With no walk waypoint, the target is the current point; RobotGotoTarget.Enter then exits
        // at once into RobotIdle, so the robot waits half a second before choosing again.
        if (targetPoint == null)
            targetPoint = currentPoint;
        CurState = new RobotGotoTarget(RobotTargetType.Walk);
        CurState.Enter(this);
    }

    public void ShowBubble(NpcBubbleType npcType, NpcBubbleKey key, bool showText, string spriteName, bool showIcon, int odds = 40, float bubbleExitsTime = 3)
    {
        // odds is a percent chance: the roll is 0 to 99, so the default of 40 shows the bubble 40
        // times in 100, and 100 always shows it.
        int rmd = Random.Range(0, 100);
        if (rmd >= odds)
            return;
        bubbleShowTick = bubbleExitsTime;
        Bubble.gameObject.SetActive(true);
        // The content holds '|'-separated texts: index 0 for Chinese, 1 for Traditional Chinese, 2
        // as the default, 3 for Japanese and 4 for Korean. Japanese, Korean or Traditional Chinese
        // falls back to index 2 when the string has too few parts.
        string bubbleContent = MarketConfManager.instance.GetBubbleContent(npcType, key);
		if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese)
        {
			bubbleContent  = bubbleContent.Split ('|')[0];
		}
		else if (GameCenter.Instance.GameLanguage == SystemLanguage.Japanese && bubbleContent.Split ('|').Length > 3)
		{
			bubbleContent = bubbleContent.Split ('|') [3];
		}
		else if (GameCenter.Instance.GameLanguage == SystemLanguage.Korean && bubbleContent.Split ('|').Length > 4)
		{
			bubbleContent = bubbleContent.Split ('|') [4];
		}
		else if (GameCenter.Instance.GameLanguage == SystemLanguage.ChineseTraditional && bubbleContent.Split('|').Length > 1)
        {
            bubbleContent = bubbleContent.Split('|')[1];
		}
        else
            bubbleContent = bubbleContent.Split('|')[2];
		Bubble.ShowTip(bubbleContent, showText);
        MarketTools.TweenIn(Bubble.gameObject, Bubble.transform.localScale, 0.22f);
    }

    public bool CanSweep()
    {
        bool canSweep = false;
        if (allowSweep)
        {
            List<MarketRubbish> rubbishes = SuperMarket.Instance.marketRubbishPool;
            if (rubbishes != null && rubbishes.Count > 0)
                canSweep = true;
        }
        return canSweep;
    }

    public bool CanRestock()
    {
        bool canRestock = false;
        // Uses the rebuilt list returned by InitAutoRestockDetails; a null or empty list means no
        // shelf needs stock.
        if (AllowRestock)
        {
            List<AutoRestockDetail> details = SuperMarket.Instance.InitAutoRestockDetails();
            if (details != null && details.Count > 0)
                canRestock = true;
        }
        return canRestock;
    }

    public bool RestockCondition()
    {
        bool isRestock = true;
        // An open upgrade panel or shelf-operation panel blocks restocking, both when a task is
        // chosen and when the restock callback fires.
        if (MarketUpgradepanel.Instance != null || MarketShelfOpreration.Instance != null)
            isRestock = false;
        return isRestock;
    }

    void DecorateEditorModeCallback(bool isDecorate)
    {
        // In decorate mode every renderer, sprite and label under the robot is disabled, and they
        // are enabled again when the mode ends.
        Renderer[] renderers = transform.GetComponentsInChildren<Renderer>();
        UISprite[] uiSprites = transform.GetComponentsInChildren<UISprite>();
        UILabel[] uiLabels = transform.GetComponentsInChildren<UILabel>();
        foreach (Renderer renderer in renderers)
            renderer.enabled = !isDecorate;
        foreach (UISprite sprite in uiSprites)
            sprite.enabled = !isDecorate;
        foreach (UILabel label in uiLabels)
            label.enabled = !isDecorate;
    }
}

/// <summary>
/// Pairs a shelf with the goods the robot should put on it.
/// </summary>
public class AutoRestockDetail
{
    public MarketShelf TargetShelf;
    public MarketGoodConf TargetGoods;
}

/// <summary>
/// Walks the robot from currentPoint to targetPoint along the waypoint path, pausing briefly at
/// each intermediate node, then hands over to the state that matches its target type.
/// </summary>
public class RobotGotoTarget : IRobotState
{
    public string robotWalkAnim = "Walk";
    public string robotIdleAnim = "Stand";

    private RobotTargetType robotTargetType;

    protected MarketNpcRobot npcRobot;

    private Transform passPoint;

    protected Transform orientPoint;

    /// <summary>
    /// Path nodes mapped to a reached flag; SelectNode takes the first unreached key as the next
    /// heading.
    /// </summary>
    protected Dictionary<Transform, bool> nodesArrived = new Dictionary<Transform, bool>();

    public bool targetEnd = true;

    public bool pause;

    /// <summary>
    /// Length of the stop at each intermediate node, in seconds; GoAhead resets it.
    /// </summary>
    protected float pauseTime = 0.1f;

    public Vector3 direction;

    public RobotGotoTarget(RobotTargetType type)
    {
        robotTargetType = type;
    }

    public void Enter(ICharacter robot)
    {
        npcRobot = robot as MarketNpcRobot;

        // When the robot is already at the target it skips walking and goes straight to the
        // arrival state.
        if (npcRobot.currentPoint != npcRobot.targetPoint)
        {
            npcRobot.CurAnim.CrossFade(robotWalkAnim);
            npcRobot.CurAnim[robotWalkAnim].wrapMode = WrapMode.Loop;
            npcRobot.CurAnim[robotWalkAnim].speed = npcRobot.animSpeed;
            List<MarketPathWaypoint> wpPoints = MarketPathFinder.GetPathNodes(npcRobot, npcRobot.currentPoint, npcRobot.targetPoint, false);
            foreach (MarketPathWaypoint node in wpPoints)
            {
                nodesArrived.Add(node.transform, false);
            }
            passPoint = npcRobot.currentPoint.transform;
            // The target is added after the path nodes, so it is the final heading.
            nodesArrived.Add(npcRobot.targetPoint.transform, false);
            npcRobot.prePoint = npcRobot.currentPoint;
            // The indexer adds the start node if the path left it out, and marking it reached
            // keeps SelectNode from heading back to it.
            nodesArrived[passPoint] = true;

            SelectNode();
            ComputeDirection();
        }
        else
        {
            Exit(robot);
        }
    }

    /// <summary>
    /// While moving, the robot advances every physics step; while paused it counts down pauseTime,
    /// and GoAhead then resumes toward the next node.
    /// </summary>
    public void Process(ICharacter robot)
    {
        if (npcRobot != null && !pause) 
        {
            Move();
        }
        else 
        {
            pauseTime -= Time.fixedDeltaTime;
            if (pauseTime <= 0)
            {
                GoAhead();
            }
        }
    }

    public void Exit(ICharacter robot)
    {
        // The path table is released before the next state is built and entered.
        nodesArrived.Clear();
        nodesArrived = null;
        if (robotTargetType == RobotTargetType.Restock)
        {
            npcRobot.CurState = new RobotRestock();
        }
        else if (robotTargetType == RobotTargetType.Sweep)
        {
            npcRobot.CurState = new RobotSweep();
        }
        else if (robotTargetType == RobotTargetType.Walk)
        {
            npcRobot.CurState = new RobotIdle();
        }
        npcRobot.CurState.Enter(npcRobot);
    }

    /// <summary>
    /// Picks the first node not yet reached as the heading; when every node is reached the walk is
    /// over and Exit runs.
    /// </summary>
    public void SelectNode()
    {
        targetEnd = true;
        foreach (Transform node in nodesArrived.Keys)
        {
            if (!nodesArrived[node])
            {
                orientPoint = node;
                npcRobot.orientPoint = orientPoint.GetComponent<MarketPathWaypoint>();
                targetEnd = false;
                break;
            }
        }
        if (targetEnd)
        {
            Exit(npcRobot);
            return;
        }
    }

    public void ComputeDirection()
    {
        //根据入口路线和目的地路线确定方向
        Vector3 angel = MarketConfManager.GetPathDirection(passPoint.gameObject.name, orientPoint.gameObject.name);
        bool anglChg = false;
        if (npcRobot.robotContainer.transform.localRotation != Quaternion.Euler(angel))
        {
            anglChg = true;
        }
        // Only the container turns, so the root transform that Move translates keeps its
        // orientation.
        npcRobot.robotContainer.transform.localRotation = Quaternion.Euler(angel);
    }

    public void Move()
    {
        // Reaching a node (within 5 units) marks it, makes it currentPoint and selects the next
        // heading; at the final node SelectNode has already exited into the arrival state.
        if (!nodesArrived[orientPoint] && ArrivedPoint())
        {
            nodesArrived[orientPoint] = true;
            passPoint = orientPoint;
            npcRobot.currentPoint = passPoint.GetComponent<MarketPathWaypoint>();
            SelectNode();
            npcRobot.prePoint = npcRobot.currentPoint;
            // At an intermediate node the robot switches to the stand clip and pauses; the final
            // node skips this.
            if (!targetEnd)
            {
                npcRobot.CurAnim.CrossFade(robotIdleAnim);
                npcRobot.CurAnim[robotIdleAnim].wrapMode = WrapMode.Loop;
                pause = true;
            }
        }
        // Moves straight toward the heading: at speed 20 with a 0.02 s step it advances 0.4 units,
        // so a node 100 units away takes 250 steps. The 5-unit arrival radius stays above one
        // step's travel even at speed 200 (4 units).
        direction = (orientPoint.localPosition - npcRobot.transform.localPosition).normalized;
        npcRobot.transform.localPosition += direction * Time.fixedDeltaTime * npcRobot.speed;
    }

    public void GoAhead()
    {
        pause = false;
        pauseTime = 0.1f;
        // Turns toward the node selected at arrival before walking resumes.
        ComputeDirection();
        npcRobot.CurAnim.CrossFade(robotWalkAnim);
        npcRobot.CurAnim[robotWalkAnim].wrapMode = WrapMode.Loop;
        // The walk clip speed is reapplied only for gender 0; for other values the speed set in
        // Enter stays.
        if (npcRobot.gender == 0)
            npcRobot.CurAnim[robotWalkAnim].speed = npcRobot.animSpeed;
    }

    public bool ArrivedPoint()
    {
        return Vector3.Distance(npcRobot.transform.localPosition, orientPoint.localPosition) <= 5f;
    }

    protected virtual void CallEnterGate()
    {
        MarketCashier.ShowTip(NpcBubbleType.Cashier, NpcBubbleKey.EnterGate);
        npcRobot.ShowBubble(NpcBubbleType.Buyer, NpcBubbleKey.EnterGate, true, string.Empty, false);
    }
}

/// <summary>
/// Stands for 0.5 seconds, then lets RobotRunning choose the next task.
/// </summary>
public class RobotIdle : IRobotState
{
    public MarketNpcRobot npcRobot;

    public string robotIdleAnim = "Stand";

    public float time = 0.5f;

    public void Enter(ICharacter robot)
    {
        npcRobot = robot as MarketNpcRobot;
        npcRobot.CurAnim.CrossFade(robotIdleAnim);
        npcRobot.CurAnim[robotIdleAnim].wrapMode = WrapMode.Loop;
        npcRobot.CurAnim[robotIdleAnim].speed = npcRobot.animSpeed;
    }

    public void Process(ICharacter robot)
    {
        if (time > 0)
            time -= Time.deltaTime;
        if (time <= 0)
            Exit(robot);
    }

    public void Exit(ICharacter robot)
    {
        time = 0.5f;
        npcRobot.RobotRunning();
    }
}

/// <summary>
/// On arrival at a shelf, runs the stored restock callback, always shows the restock bubble, faces
/// the shelf and plays the restock clip for 2 seconds.
/// </summary>
public class RobotRestock : IRobotState
{
    protected MarketNpcRobot npcRobot;

    public string robotRestockAnim = "Upgoods";

    public float time = 2f;

    public void Enter(ICharacter robot)
    {
        npcRobot = robot as MarketNpcRobot;
        npcRobot.CurAnim.CrossFade(robotRestockAnim);
        npcRobot.CurAnim[robotRestockAnim].wrapMode = WrapMode.Loop;
        npcRobot.CurAnim[robotRestockAnim].speed = npcRobot.animSpeed;
        if (npcRobot.RestockCallback != null)
        {
            npcRobot.RestockCallback();
        }
        npcRobot.ShowBubble(NpcBubbleType.Robot, NpcBubbleKey.RobotRestock, true, string.Empty, false, 100);
        // Shelves of kind 2 or lower are faced at 315 degrees about Y, and all other kinds at 45
        // degrees.
        if (npcRobot.targetRestockShelf.shelfOffer.kind <= 2)
        {
            npcRobot.robotContainer.transform.localRotation = Quaternion.Euler(0, 315, 0);
        }
        else
        {
            npcRobot.robotContainer.transform.localRotation = Quaternion.Euler(0, 45, 0);
        }
    }

    public void Process(ICharacter robot)
    {
        if (time > 0)
            time -= Time.deltaTime;
        if (time <= 0)
            Exit(robot);
    }

    public void Exit(ICharacter robot)
    {
        time = 2f;
        npcRobot.RobotRunning();
    }
}

/// <summary>
/// On arrival at rubbish, shows the child object held by roleRobot, runs the sweep callback, faces
/// the rubbish's robotDir angle and plays the clear clip for 2 seconds.
/// </summary>
public class RobotSweep : IRobotState
{
    protected MarketNpcRobot npcRobot;

    public string robotSweepAnim = "Clear";

    public float time = 2f;

    GameObject xichengqi = null;

    public void Enter(ICharacter robot)
    {
        npcRobot = robot as MarketNpcRobot;
        // Looks the component up on the spawned model under the robot; the object may be unset,
        // hence the null checks.
        xichengqi = npcRobot.GetComponentInChildren<roleRobot>().xichengqi;
        if (xichengqi != null)
        {
            xichengqi.SetActive(true);
        }
        npcRobot.CurAnim.CrossFade(robotSweepAnim);
        npcRobot.CurAnim[robotSweepAnim].wrapMode = WrapMode.Loop;
        npcRobot.CurAnim[robotSweepAnim].speed = npcRobot.animSpeed;
        if (npcRobot.SweepCallback != null)
        {
            npcRobot.SweepCallback();
        }
        npcRobot.ShowBubble(NpcBubbleType.Robot, NpcBubbleKey.RobotSweep, true, string.Empty, false, 100);
        npcRobot.robotContainer.transform.localRotation = Quaternion.Euler(0, npcRobot.targetSweepRubbish.robotDir, 0);
    }

    public void Process(ICharacter robot)
    {
        if (time > 0)
            time -= Time.deltaTime;
        if (time <= 0)
            Exit(robot);
    }

    public void Exit(ICharacter robot)
    {
        time = 2f;
        // The next state is already entered before the child object is hidden.
        npcRobot.RobotRunning();
        if (xichengqi != null)
        {
            xichengqi.SetActive(false);
        }
    }
}
/// <summary>
/// Exposes the object that RobotSweep shows while sweeping.
/// </summary>
public class roleRobot : MonoBehaviour
{
    public GameObject xichengqi;
}
