/*
 * Holds a waypoint and an integer direction for a rubbish spot.
 */
using UnityEngine;

using LTComm;

public class MarketRubbishContainer : MonoBehaviour 
{
    public MarketWaypoint wayPoint; //遍历的点
    public int dir;
}
