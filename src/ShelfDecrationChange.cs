/*
 * Places a shelf decoration by shelf type: Setup finds the matching entry in fit and moves the
 * object to its local position. When nothing matches, the exception is caught and the position
 * stays unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShelfDecrationChange : MonoBehaviour
{
    [System.Serializable]
    public class ShelfDecrationPosFit
    {
        public MarketShelfType shelfType;
        public Vector3 localPos;
    }

    public List<ShelfDecrationPosFit> fit;

    public MarketShelfType shelfType;

    void Start()
    {
    }

    public void Setup(MarketShelfType _shelfType)
    {
        try
        {
            shelfType = _shelfType;
            transform.localPosition = fit.Find(v => v.shelfType == shelfType).localPos;
        }
        catch (System.Exception)
        {
        }
    }
}
