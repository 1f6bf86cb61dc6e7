/*
 * Holds one companion bonus row loaded from XML and turns a mood value into a bonus percent inside
 * that row's min–max range.
 */
using System;
using UnityEngine;

public class MateAddition
{
  public const int MA_QIANG = 0;
  public const int MA_BEAR_DA = 3;
  public const int MA_BEAR_ER = 6;
  public int id;
  public int lv;
  public int percentMin;
  public int percentMax;
  public static MateAddition Load(XMLNode node)
  {
    return new MateAddition(){ id = Convert.ToInt32(node.GetValue("@id")), lv = Convert.ToInt32(node.GetValue("@level")), percentMin = Convert.ToInt32(node.GetValue("@min")), percentMax = Convert.ToInt32(node.GetValue("@max")) };
  }

  /// <summary>
  /// Mood 100 gives percentMax, and mood 50 and up gives a random float in the upper half of the
  /// range. Mood 1–49 gives the lower half, and 0 or below gives percentMin. For example, with min
  /// 100, max 300 and mood 70, the result lies between 200 and 300.
  /// </summary>
  public float GetPercent(int moodValue)
  {
    if ((moodValue == 100))
    {
      return this.percentMax;
    }

    if ((moodValue >= 50))
    {
      float mMin = ((this.percentMin + this.percentMax) 
        / 2f);
      float mMax = this.percentMax;
      return UnityEngine.Random.Range(mMin, mMax);
    }

    if ((moodValue >= 1))
    {
      float mMin = this.percentMin;
      float mMax = ((this.percentMin + this.percentMax) 
        / 2f);
      return UnityEngine.Random.Range(mMin, mMax);
    }

    return this.percentMin;
  }
}
