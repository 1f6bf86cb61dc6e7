/*
 * Reorders rank bonus tip widgets on screen by moving their local positions, not their hierarchy
 * order. Both Sort overloads put the requested types first and the rest in original order. Each
 * widget in that new order then takes the position held by BonusItems at the same index.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class RankSort : MonoBehaviour {
    /// <summary>
    /// Widgets whose positions serve as the fixed slots; the order of this list is never changed
    /// here.
    /// </summary>
    public List<RankBonusTip> BonusItems;

	void Start () {
       
	}

    /// <summary>
    /// 自定义控件的排列顺序 将指定的对象排到第一位
    /// </summary>
    public void Sort(RankType first)
    {
        // Find returns the first tip with that type, or null when no tip has it.
        RankBonusTip chose = BonusItems.Find(v => v.type == first);
        
        int checOldPosId = BonusItems.IndexOf(chose);
        

        // The chosen tip comes first, then the others in list order: with A, B, C and C chosen,
        // the order is C, A, B.
        List<RankBonusTip> newBonusItems = new List<RankBonusTip>(BonusItems.Count);
        newBonusItems.Add(chose);
        foreach (var v in BonusItems)
        {            
            if (v != chose)
            {
                newBonusItems.Add(v);
            }
        }
        Vector3[] oldPos = new Vector3[newBonusItems.Count];


        // Slot i is the current position of BonusItems[i], so C moves to A's spot, A to B's and B
        // to C's.
        for (int i = 0; i < newBonusItems.Count; i++)
        {
            oldPos[i] = BonusItems[i].transform.localPosition;
        }

        for (int i = 0; i < newBonusItems.Count; i++)
        {
            newBonusItems[i].transform.localPosition = oldPos[i];
        }

        oldPos = null;
    }

    public void Sort(RankType[] QueueRankType)
    {
        List<RankBonusTip> newBonusItems = new List<RankBonusTip>(BonusItems.Count);
        for (int i = 0; i < QueueRankType.Length; i++)
        {
            // Each queued type takes the first tip that matches it, so the queue order sets the
            // leading slots.
            RankBonusTip choseNow = BonusItems.Find(v => v.type == QueueRankType[i]);
            newBonusItems.Add(choseNow);
        }

        foreach (var v in BonusItems)
        {
            // Skips tips already queued, so each tip appears once and the rest keep their original
            // order.
            if (!newBonusItems.Contains(v))
            {
                newBonusItems.Add(v);
            }            
        }
        Vector3[] oldPos = new Vector3[newBonusItems.Count];


        for (int i = 0; i < newBonusItems.Count; i++)
        {
            oldPos[i] = BonusItems[i].transform.localPosition;
        }

        for (int i = 0; i < newBonusItems.Count; i++)
        {
            newBonusItems[i].transform.localPosition = oldPos[i];
        }

        oldPos = null;
    }
}
