/*
 * Holds one pet's configuration fields, filled by PetManager.Load, plus properties that keep its
 * per-player state in PlayerPrefs keyed by id. The lock and level setters write both the id-based
 * key and the key named by lockMemory or levelMemory, then save at once. Unlocking invokes
 * PetManager.PayPetHandler so listeners can react.
 */
using System;
using UnityEngine;

public class Pet
{
	public int id;
	public string name;
	public int payId;
	public int payCost;
	public string category;
	public string costType;
	public int costValue;
	public int costKey;
	public string atlas;
	public string sprite;
	public string modelVisual;
	public string modelUI;
	public string audio;
	public string addition;
	public string[] idleAniList;
	public string touchAni;
	public string walkAni;
	public int cost;
	public float scale;
	public int videoUnlock;
	public int payLimit;
	public string lockMemory;
	public string levelMemory;

	
	/// <summary>
	/// Picks the male icon list when the "LtSex" pref is 0 (the default) and the female list
	/// otherwise. It returns the first icon whose petId equals this id, or null.
	/// </summary>
	public Icon icon
	{
		get {
			var iconList = PlayerPrefs.GetInt("LtSex", 0) == 0 ? IconManager.maleIconList : IconManager.femaleIconList;
			for (int i = 0; i < iconList.Count; i++) {
				var icon = iconList[i];
				if (icon.petId == id) {
					return icon;
				}
			}
			return null;
		}
	}
	
	public bool IsLock
    {
        get {            
            // Stored as the text "True" or "False". A missing key reads as "true", so a pet stays
            // locked until unlocked. Convert.ToBoolean throws on any other text.
            return Convert.ToBoolean(PlayerPrefs.GetString("Petlock_" + id, "true")); ;
        }
        set {            
            PlayerPrefs.SetString("Petlock_" + id, Convert.ToString(value));
            PlayerPrefs.SetString(lockMemory, Convert.ToString(value));
            PlayerPrefs.Save();
			// Only an unlock (value false) fires the handler, with type 1, which PetWalkManager
			// treats as adding the pet.
			if (!value && PetManager.PayPetHandler != null) {
				PetManager.PayPetHandler(1, this);
			}
        }
    }
	
	public int Level
    {
        get {
			return PlayerPrefs.GetInt("Petlevel_" + id, 0);
        }
        set {
			int val = value;
			// Levels above 30 are clamped, so 35 is stored as 30; lower values, including
			// negatives, are stored as given.
			if (value > 30) {
				val = 30;
			}
			PlayerPrefs.SetInt("Petlevel_" + id, val);
			PlayerPrefs.SetInt(levelMemory, val);
			PlayerPrefs.Save();
        }
    }
	
	public LevelSuper GetSuperLevelCostByLevel () 
	{
		var ls = new LevelSuper();
		
		// Cost tiers by current level: below 10 costs 2000 coin, 10 to 19 costs 800 key, and 20
		// and up costs 1300 key.
		if( Level < 10) {
			ls.costType = "coin";
			ls.costValue = 2000;
			ls.costTypeDesc = "金币";
		}else if( Level < 20) {
			ls.costType = "key";
			ls.costValue = 800;
			ls.costTypeDesc = "现金";
		}else{
			ls.costType = "key";
			ls.costValue = 1300;
			ls.costTypeDesc = "现金";
		}
		
		return ls;
	}
	
	public int videoCompleteAmount
	{
		get {
			// A missing key reads as 0.
			return ( PlayerPrefs.GetInt( "roleVideo_" + id ));
		}
		set {
			PlayerPrefs.SetInt( "roleVideo_" + id, value);
			PlayerPrefs.Save();
		}
	}
}
