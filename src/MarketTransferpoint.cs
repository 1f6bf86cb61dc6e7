/*
 * A path waypoint that returns its reachable waypoints (mCanArrivedPoint, as a whole or by index)
 * and random points near itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

public class MarketTransferpoint : MarketPathWaypoint
{
    public float x_offset;
    public float y_offset;
    void Start()
    {
    }

    /// <summary>
    /// 获取可到达的结点
    /// </summary>
    /// <returns></returns>
    public List<MarketPathWaypoint> getRelationNodes()
    {
        return mCanArrivedPoint;
    }

    /// <summary>
    /// 获取特定index的路点
    /// </summary>
    /// <returns></returns>
    public MarketPathWaypoint get(int index)
    {
        return mCanArrivedPoint[index];
    }

    /// <summary>
    /// Each axis is drawn separately within plus or minus its offset; z is unchanged.
    /// </summary>
    public Vector3 GetPos()
    {
        return transform.position + new Vector3(UnityEngine.Random.Range(-x_offset, x_offset), UnityEngine.Random.Range(-y_offset, y_offset), 0);
    }

}
