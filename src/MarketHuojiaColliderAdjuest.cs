/*
 * Editor tool run from the component's context menu. It sets the BoxCollider center depth of each
 * MarketShelf below this object from that shelf's local height, mapping the lowest shelf to
 * ColliderZRange.min and the highest to ColliderZRange.max. Shelves whose id starts with 3 or 4
 * get depth zero instead.
 */
using UnityEngine;

[System.Serializable]
public class RangeFloat
{
    public float min;
    public float max;
    public RangeFloat(float i, float a)
    {
        min = i;
        max = a;
    }

    /// <summary>
    /// Uses UnityEngine.Random, with both ends inclusive for floats.
    /// </summary>
    public float getRandom()
    {
        return Random.Range(min, max);
    }
}

/// <summary>
/// 货架碰撞体调整
/// </summary>
public class MarketHuojiaColliderAdjuest : MonoBehaviour {
    public RangeFloat ColliderZRange;
    [ContextMenu("调整")]
    public void Adjuest()
    {
        MarketShelf[] mMarketShelfs = transform.GetComponentsInChildren<MarketShelf>(true);
        // Includes inactive children. It needs at least one shelf, and the height range is seeded
        // from the first shelf's local y.
        RangeFloat mPosYRange = new RangeFloat(mMarketShelfs[0].transform.localPosition.y, mMarketShelfs[0].transform.localPosition.y);
        for (int i = 1; i < mMarketShelfs.Length; i++)
        {
            if(mMarketShelfs[i].shelfId.ToString().StartsWith("3") || mMarketShelfs[i].shelfId.ToString().StartsWith("4"))
            {
                //检验特殊情况
                var center = mMarketShelfs[i].GetComponent<BoxCollider>().center;
                center.z = 0;
                mMarketShelfs[i].GetComponent<BoxCollider>().center = center;
            }
            else
            {
                if(mMarketShelfs[i].transform.localPosition.y > mPosYRange.max)
                {
                    mPosYRange.max = mMarketShelfs[i].transform.localPosition.y;
                }
                if (mMarketShelfs[i].transform.localPosition.y < mPosYRange.min)
                {
                    mPosYRange.min = mMarketShelfs[i].transform.localPosition.y;
                }
            }
        }
        for (int i = 0; i < mMarketShelfs.Length; i++)
        {
            if (mMarketShelfs[i].shelfId.ToString().StartsWith("3") || mMarketShelfs[i].shelfId.ToString().StartsWith("4"))
            {
                continue;
            }

            var center = mMarketShelfs[i].GetComponent<BoxCollider>().center;
            // A linear mapping: with heights 0 to 10 and ColliderZRange 1 to 3, a shelf at y 5
            // gets z = 2. If all heights are equal, InverseLerp returns 0 and every shelf gets
            // min.
            center.z = Mathf.Lerp(ColliderZRange.min, ColliderZRange.max, Mathf.InverseLerp(mPosYRange.min, mPosYRange.max, mMarketShelfs[i].transform.localPosition.y));
            mMarketShelfs[i].GetComponent<BoxCollider>().center = center;
        }
    }
}
