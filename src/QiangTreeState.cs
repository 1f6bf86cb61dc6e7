/*
 * A money-tree state for the qiang tree, stored under uid 0. It follows its own cycle: seed, grow,
 * mature, get stolen from once, then harvest and reseed after a delay. Fixed levels and moods feed
 * the companion bonus tables. Stole works out the amount taken, with a chance of a reduced
 * negative result.
 */
using UnityEngine;

public class QiangTreeState : MoneyTreeState
{
  public const int TREE_LEVEL = 60;
  public const int QIANG_LEVEL = 10;
  public const int BEAR_DA_LEVEL = 30;
  public const int BEAR_ER_LEVEL = 15;
  public const float STEAL_PERCENT = 0.02f;
  public const int MOOD_QIANG = 0;
  public const int MOOD_DA = 100;
  public const int MOOD_ER = 50;
  public float delayHarvetSeconds;
  
  /// <summary>
  /// Mood 100 makes GetPercent return the row's maximum, so this tree always starts with the top
  /// bonus.
  /// </summary>
  public void InitMature()
  {
    MoneyTreeConfig config = MoneyTreeManager.Instance.GetConfig(this.level);
    float percent1 = MoneyTreeManager.Instance.GetMateAddition(MateAddition.MA_BEAR_DA, BEAR_DA_LEVEL, MOOD_DA);
    this.state = MT_STATE_MATURE;
    this.growingSeconds = 0;
    this.baseProduct = config.baseProduct;
    this.product = (int)(this.baseProduct * (1 + percent1));
    this.guangLevel = QIANG_LEVEL;
    this.stealProduct = 0;
    this.stealCount = 0;
    this.stealFailProduct = 0;
    this.defenceCount = 0;
    this.canSteal = true;
  }

  /// <summary>
  /// Applies the seconds spent offline. A seed is replanted, and a growing tree counts down and
  /// matures at zero. A mature tree already stolen from is harvested and reseeded; otherwise it
  /// becomes stealable again, since canSteal is not saved.
  /// </summary>
  public void CalcOnLoad(float seconds)
  {
    if (this.state == MT_STATE_SEED)
    {
      this.Seed();
    }
    else if (this.state == MT_STATE_GROWING)
    {
      this.growingSeconds -= seconds;
      if (this.growingSeconds <= 0)
      {
        this.canSteal = true;
        this.SetState(MT_STATE_MATURE);
      }

    }
    else
    {
      if (this.stealCount > 0)
      {
        this.Harvest();
        this.Seed();
      }
      else
      {
        this.canSteal = true;
      }
    }
  }

  public void Seed()
  {

    MoneyTreeConfig config = MoneyTreeManager.Instance.GetConfig(this.level);
    // Mood 50 picks a random bonus from the upper half of the row, so reseeded trees vary in
    // product.
    float percent1 = MoneyTreeManager.Instance.GetMateAddition(MateAddition.MA_BEAR_DA, BEAR_DA_LEVEL, MOOD_ER);
    this.growingSeconds = config.growSeconds;
    this.baseProduct = config.baseProduct;
    this.product = (int)(this.baseProduct * (1 + percent1));
    this.stealProduct = 0;
    this.guangLevel = QIANG_LEVEL;
    this.stealCount = 0;
    this.defenceCount = 0;
    this.stealFailProduct = 0;
    this.canSteal = false;
    this.SetState(MT_STATE_GROWING);
  }

  public void Harvest()
  {
    this.delayHarvetSeconds = 0;
    this.guangLevel = QIANG_LEVEL;
    this.growingSeconds = 0;
    this.baseProduct = 0;
    this.product = 0;
    this.stealProduct = 0;
    this.stealCount = 0;
    this.defenceCount = 0;
    this.stealFailProduct = 0;
    this.canSteal = false;
    this.SetState(MT_STATE_SEED);
  }

  /// <summary>
  /// With product 1000, the 2% share gives 20. The very first steal cannot fail. Later steals fail
  /// when a random 0–1 value is at most the qiang row's minimum percent over 1000, which turns 20
  /// into -4. The tree then blocks stealing and starts the 60-second delay after which DoState
  /// harvests and reseeds it.
  /// </summary>
  public int Stole()
  {
    int lvBear = JueseDataManager.instance.GetJuese(JueseEnum.bearEr1).level;
    int value = JueseDataManager.instance.emotionValueBearer;
    int plus = (int)(MoneyTreeManager.Instance.GetMateAddition(MateAddition.MA_BEAR_ER, lvBear, value));
    int ret = (int)(this.product * STEAL_PERCENT) + plus;
    
    // 失败概率
    float failVal = MoneyTreeManager.Instance.GetMateAddition(MateAddition.MA_QIANG, QIANG_LEVEL, MOOD_QIANG);
    float ran = UnityEngine.Random.Range(0, 1.0f);
    bool isFirst = PlayerPrefs.GetInt("QiangFirstSteal", 0) == 0;
    if (isFirst)
    {
      PlayerPrefs.SetInt("QiangFirstSteal", 1);
    }
    if (!isFirst && ran <= failVal)
    {
      // 只偷1/5
      ret = -ret / 5;
    }
    
    ++this.stealCount;
    this.canSteal = false;
    this.delayHarvetSeconds = 60f;
    SaveToLocal();
    return ret;
  }
}
