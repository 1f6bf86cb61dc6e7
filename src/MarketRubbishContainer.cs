using UnityEngine;

using LTComm;
using LTTimer;
using LTComm.Utility;

public class MarketRubbishContainer : MonoBehaviour 
{
    public MarketWaypoint wayPoint; //遍历的点
    public int dir;
}
