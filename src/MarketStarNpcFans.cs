/*
 * Places one fan of a star NPC in a waiting line near the door and starts its arrival state. Fans
 * are numbered by a static counter shared by all fans, which ResetIndex sets before a group
 * spawns. The first half of the group is spread between one pair of scene wait points facing one
 * way; the rest go between a second pair facing the opposite way. resetMoveOffsetValue later gives
 * each fan its own offset around the star, which OnDrawGizmos draws.
 */
using UnityEngine;

public class MarketStarNpcFans : MarketNpcBuyer, INPCStroll
{
    public GameObject FansBG;
    protected static int index = 0;
    protected static int totalCount = 0;
    [HideInInspector]
    public int curIndex=0;
    public int welcomePath = 0;
    [HideInInspector]
    public MarketStarNpcBuyer curStar;
    [CNName("跟随区域0-360°",false)]
    public RangeFloat DirectionRange;
    [CNName("跟随延时", false)]
    public RangeFloat ReactionDelayRange;
    [CNName("跟随距离>=0", false)]
    public RangeFloat DistanceRange;
    [CNName("近Star身停止距离", false)]
    public float StopDistance;
    [CNName("进门时机 随机", false)]
    public RangeFloat ToDoorTimeRandom;
    [CNName("进门时机 延迟", false)]
    public float ToDoorTimeDelay = 2f;
    [CNName("进门时机 间隔", false)]
    public float ToDoorTimeInterval = 2f;
    [HideInInspector]
    public Vector3 starOffset;

    string bornPoint = "nearpos2";

    /// <summary>
    /// Must run before the group's fans reach ModelInitEnd, since StartLogic reads both statics to
    /// pick each fan's line and slot.
    /// </summary>
    public static void ResetIndex(int _totalCount)
    {
        index = 0;
        totalCount = _totalCount;
    }

    protected override void ModelInitEnd()
    {
        curStar = MarketStarNpcBuyer.instance;
        StartLogic();
    }

    private void StartLogic()
    {      
        int mid = totalCount / 2;
        if (index < mid)
        {
            ComputeRotationWithMoveDelta(new Vector3(1, -1, 0));
            transform.position = Vector3.Lerp(GameObject.Find("FansWaitPoint00").transform.position, GameObject.Find("FansWaitPoint01").transform.position, (index + UnityEngine.Random.Range(0.4f, 0.6f)) / mid);
            welcomePath = 0;
        }
        else
        {
            ComputeRotationWithMoveDelta(new Vector3(-1, 1, 0));
            transform.position = Vector3.Lerp(GameObject.Find("FansWaitPoint10").transform.position, GameObject.Find("FansWaitPoint11").transform.position, (index - mid + UnityEngine.Random.Range(0.4f, 0.6f)) / (totalCount - mid));
            welcomePath = 1;
        }

        cur_State = new StarNpcFanComming();
        cur_State.Enter(this);

        // The index is read before the increment, so curIndex is this fan's 0-based slot in the
        // whole group.
        curIndex = index;
        index++;
    }

    public void ComputeRotationWithMoveDelta(Vector3 delta)
    {
        delta.z = 0;
        // Doubling y skews the angle for the slanted view. (1,-1) becomes (1,-2), about 153.4°
        // from up, turned positive by the sign of x. (-1,1) becomes (-1,2), about 26.6°, which
        // becomes -26.6°.
        delta.y *= 2;
        float angle = Vector3.Angle(Vector3.up, delta) * Mathf.Sign(delta.x);
        AvatarParent.transform.localRotation = Quaternion.Euler(Vector3.up * angle);
    }

    public void resetMoveOffsetValue(Vector3 direction, int useIndex = -1)
    {
        // -1 means use this fan's own slot.
        useIndex = (useIndex == -1) ? curIndex : useIndex;
        float directionAngle = direction.y;
        // The slot spreads fans across DirectionRange. With min -30, max 30, totalCount 4 and slot
        // 1, t is 0.35..0.4, so the angle is direction.y minus 9 to minus 6.
        float offsetAngle = Mathf.Lerp(directionAngle + DirectionRange.min, directionAngle + DirectionRange.max, (useIndex + UnityEngine.Random.Range(0.4f, 0.6f)) / totalCount);
        // Rotating the up vector about -Z gives a unit direction in the XY plane.
        Vector3 direcPoint = Quaternion.Euler(Vector3.back * offsetAngle) * Vector3.up;

        //修正为斜向上点偏移移动方式
        Vector3 delta2 = direcPoint * DistanceRange.getRandom();
        // Halving y and then setting z to half of that gives z a quarter of the original y.
        delta2.y *= 0.5f;
        delta2.z = delta2.y * 0.5f;
        starOffset = delta2;
    }

    public void OnDrawGizmos()
    {
        if (curStar)
        {
            Gizmos.DrawLine(transform.position, curStar.transform.position + transform.TransformPoint(starOffset));
        }
    }

    #region INPCStroll
    public float StrollTime
    {
        // The setter ignores values, so stroll time always follows the current star, or is 0 when
        // there is none.
        get
        {
            if (curStar != null)
            {
                return curStar.strollTime;
            }
            return 0;
        }
        set
        {
        }
    }
    #endregion
}
