/*
 * Holds one money tree's level, status, countdown and output counters, and persists them to
 * PlayerPrefs as pipe-separated text. SaveToLocal picks the key from uid. A uid of 0 is the qiang
 * tree, the player's own id is the home tree, and any other tree is not saved. Parse reads the
 * same layout back.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

public class MoneyTreeState 
{
  private const string SPLIT_CH = "|";
  public const string PREF_KEY = "MoneyTree";
  public const string PREF_KEY_QIANG = "MoneyTreeQiang";
  public const int MT_STATE_SEED = 0;
  public const int MT_STATE_GROWING = 1;
  public const int MT_STATE_MATURE = 2;
  public ulong uid;
  public int level;
  public int state;
  public float growingSeconds;
  public int baseProduct;
  public int product;
  public int stealProduct;
  public int stealCount;
  public int stealFailProduct;
  public event Action ChangedAction;

  public bool canSteal;
  public int defenceCount;
  public int guangLevel;
  /// <summary>
  /// Listeners run before the save, so every status change of a saved tree is persisted.
  /// </summary>
  public void SetState(int newState)
  {
    this.state = newState;
    if ((this.ChangedAction!=null))
    {
      this.ChangedAction();
    }

    this.SaveToLocal();
  }

  public void SaveToLocal()
  {
    string key = string.Empty;
    if ((this.uid == 0u))
    {
      key = PREF_KEY_QIANG;
    }
    else
    {
      if ((this.uid == SocialNet.UserID))
      {
        key = PREF_KEY;
      }
      else
      {
        return;
      }
    }

    // Ten fields in a fixed order that Parse relies on; uid and canSteal are not written.
    string jsonStr = this.level + SPLIT_CH + this.state + SPLIT_CH + this.growingSeconds + SPLIT_CH + this.baseProduct + SPLIT_CH + this.product + SPLIT_CH + this.stealProduct + SPLIT_CH + this.stealCount + SPLIT_CH + this.stealFailProduct + SPLIT_CH + this.defenceCount + SPLIT_CH + this.guangLevel;
    PlayerPrefs.SetString(key, jsonStr);
    PlayerPrefs.Save();
  }

  /// <summary>
  /// The first eight fields are required and the last two are optional, so shorter saved strings
  /// still load. Parsing stops at the first field that fails and leaves earlier fields already
  /// overwritten.
  /// </summary>
  public bool Parse(string str, ulong uid)
  {
    if (string.IsNullOrEmpty(str))
    {
      return false;
    }

    int index = 0;
    string[] secs = str.Split(new char[]{SPLIT_CH[0] });
    this.uid = uid;
    if (!int.TryParse(secs[index++], out this.level))
    {
      return false;
    }

    if (!int.TryParse(secs[index++], out this.state))
    {
      return false;
    }

    if (!float.TryParse(secs[index++], out this.growingSeconds))
    {
      return false;
    }

    if (!int.TryParse(secs[index++], out this.baseProduct))
    {
      return false;
    }

    if (!int.TryParse(secs[index++], out this.product))
    {
      return false;
    }

    if (!int.TryParse(secs[index++], out this.stealProduct))
    {
      return false;
    }

    if (!int.TryParse(secs[index++], out this.stealCount))
    {
      return false;
    }

    if (!int.TryParse(secs[index++], out this.stealFailProduct))
    {
      return false;
    }

    if (index < secs.Length)
    {
      if (!int.TryParse(secs[index++], out this.defenceCount))
      {
        return false;
      }
    }

    if (index < secs.Length)
    {
      if (!int.TryParse(secs[index++], out this.guangLevel))
      {
        return false;
      }
    }

    return true;
  }
}
