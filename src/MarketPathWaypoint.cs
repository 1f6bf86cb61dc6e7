/*
 * A node in the market walking graph. Each waypoint lists the neighbours it can reach.
 * GetTransferNodes filters that list down to MarketTransferpoint nodes once and caches the result.
 * When the global config enables it, OnDrawGizmos draws each link as an offset line with an
 * arrowhead at its midpoint.
 */
using UnityEngine;
using System.Collections.Generic;


public class MarketPathWaypoint : MonoBehaviour
{
    public LocationType posType = LocationType.Inner;
    public List<MarketPathWaypoint> mCanArrivedPoint;
    private List<MarketPathWaypoint> transferNodes;

    public virtual List<MarketPathWaypoint> GetTransferNodes() {
        if (transferNodes == null) {
            // Cached on the first call, so later edits to mCanArrivedPoint are not reflected.
            transferNodes = mCanArrivedPoint.FindAll( v => v is MarketTransferpoint);
        }
        return transferNodes;
    }

    public void OnDrawGizmos() {
        if (GlobalConfigSingleton.config.ShowMarketPathGizmos) {
            int dir = 1;
            // MarketWaypoint nodes flip the direction, which reverses both the offset side and the
            // arrowhead.
            if (this is MarketWaypoint) dir = -1;
            foreach (MarketPathWaypoint canArrived in mCanArrivedPoint) {
                if (canArrived != null) {
                    Gizmos.color = GlobalConfigSingleton.config.MarketPathGizmosColor;
                    Vector3 dirPoint = canArrived.transform.position - transform.position;
                    Vector3 dirPoint_ = (canArrived.transform.position - transform.position) * dir;
                    Vector3 dirPointN = dirPoint_;
                    dirPointN.z = 0;
                    dirPointN = dirPointN.normalized;
                    float dis = GlobalConfigSingleton.config.MarketPathGizmosDis;
                    // Rotating the flattened direction by 90 degrees about z gives the side offset
                    // that keeps two opposite links apart.
                    Vector3 disDir = (Quaternion.Euler(Vector3.back * 90) * dirPointN).normalized;

                    Gizmos.DrawLine(transform.position + disDir * dis, canArrived.transform.position + disDir * dis);

                    //加箭头的绘制
                    Vector3 dirPro = (transform.position + dirPoint * 0.5f) + disDir * dis;

                    Gizmos.DrawLine(dirPro + disDir * dis - dirPointN * dis, dirPro);

                    Gizmos.DrawLine(dirPro - disDir * dis - dirPointN * dis, dirPro);
                }
            }
        }
    }
}
