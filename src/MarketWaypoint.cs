/*
 * A path waypoint tagged with a MarketLocation, which XML serialization skips, that returns random
 * points within x_offset and y_offset of its position.
 */
using UnityEngine;
using System.Xml.Serialization;

public class MarketWaypoint : MarketPathWaypoint
{
    [XmlIgnore]
    public MarketLocation Location;

    public float x_offset;
    public float y_offset;
    // Use this for initialization
    void Awake()
    {
    }
    void Start()
    {
    }

    public Vector3 GetPos()
    {
        return transform.position + new Vector3(UnityEngine.Random.Range(-x_offset, x_offset), UnityEngine.Random.Range(-y_offset, y_offset), 0);
    }

}
