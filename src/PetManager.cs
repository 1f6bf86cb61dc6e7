/*
 * Loads pet definitions from an XML TextAsset into the static allPetList on Start, then runs a
 * one-time migration of lock and level state into the per-id keys. Pets with costValue 0 are
 * unlocked after loading. The lookup helpers read the static dictionary, so they find nothing
 * until Start has run. PayPetHandler is a static delegate that Pet invokes on unlock and that
 * PetWalkManager subscribes to.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PetManager: MonoBehaviour {

	/// <summary>
	/// Called with a type and a pet. Pet.IsLock passes 1 on unlock, and PetWalkManager also handles
	/// -1 as removal.
	/// </summary>
	public static Action<int, Pet> PayPetHandler;
	
	public TextAsset Asset_Pet;
	public TextAsset Asset_Pet_IOS;
	
	public static Dictionary<int, Pet> allPetList = new Dictionary<int, Pet>();
	
	// Use this for initialization
	void Start () {
		readXml();
		
		recoverOldRoleAndPetData();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Returns without loading anything when Asset_Pet isn't assigned.
	/// </summary>
	void readXml () {
		if (Asset_Pet == null) {
			return;
		}
		
		var xmlParser = new XMLParser();
		XMLNode rootNode = null;
		rootNode = xmlParser.Parse(Asset_Pet.text);
		
		// The path "Pets>0>Pet" selects the Pet children of the first Pets element.
		XMLNodeList petList = rootNode.GetNodeList("Pets>0>Pet");
		
		for (int i = 0; i < petList.Count; i++) {
			var petNode = petList[i] as XMLNode;
			var pet = Load(petNode);
			// Dictionary.Add throws if two Pet nodes share an id.
			allPetList.Add(pet.id, pet);
		}
		
		// Setting IsLock to false runs its setter, which saves prefs and invokes PayPetHandler
		// with type 1 for each free pet.
		for (int i = 0; i < allPetList.Count; i++) {
			if (allPetList[i].costValue == 0) {
				allPetList[i].IsLock = false;
			}
		}
	}
	
	/// <summary>
	/// Numeric attributes go through Convert.ToInt32, which throws on non-numeric text. The scale
	/// is parsed with the invariant culture, so "1.5" reads the same under any device locale.
	/// </summary>
	public static Pet Load(XMLNode node) {
        var pet = new Pet();
        pet.id = Convert.ToInt32(node.GetValue("@id"));
        pet.name = node.GetValue("@name");
        pet.payId = Convert.ToInt32(node.GetValue("@payId"));
        pet.payCost = Convert.ToInt32(node.GetValue("@payCost"));
        pet.category = node.GetValue("@category");
        pet.costType = node.GetValue("@costType");
        pet.costValue = Convert.ToInt32(node.GetValue("@costValue"));
		
		var key = node.GetValue("@costKey");
		pet.costKey = Convert.ToInt32(key);
        pet.atlas = node.GetValue("@atlas");
        pet.sprite = node.GetValue("@sprite");
        pet.modelVisual = node.GetValue("@modelVisual");
        pet.modelUI = node.GetValue("@modelUI");
        pet.audio = node.GetValue("@audio");
        pet.addition = node.GetValue("@addition");
        // idleani is split on commas into idle animation names, so "a,b" gives two entries; empty
        // pieces are kept.
        pet.idleAniList = node.GetValue("@idleani").Split(new string[]{","},StringSplitOptions.None);		
        pet.touchAni = node.GetValue("@touchani");
        pet.walkAni = node.GetValue("@walkani");
        pet.cost = Convert.ToInt32(node.GetValue("@cost"));
        pet.scale = float.Parse(node.GetValue("@scale"), System.Globalization.CultureInfo.InvariantCulture);
        pet.videoUnlock = Convert.ToInt32(node.GetValue("@videoUnlock"));
        pet.payLimit = Convert.ToInt32(node.GetValue("@payLimit"));
        pet.lockMemory = node.GetValue("@lockMemory");
        pet.levelMemory = node.GetValue("@levelMemory");
        return pet;
    }
		
	/// <summary>
	/// Returns null when no pet with that id is loaded.
	/// </summary>
	public static Pet GetPetById(int id) {
		Pet pet = null;
		allPetList.TryGetValue(id, out pet);
		return pet;
	}
	
	/// <summary>
	/// Returns the first matching pet found whose category equals the argument exactly, or null.
	/// </summary>
	public static Pet GetPetByCategory(string category) {
		for (int i = 0; i < allPetList.Count; i++) {
			var pet = allPetList[i];
			if (pet.category.Equals(category)) {
				return pet;
			}
		}
		return null;
	}
	
	public void recoverOldRoleAndPetData () {
		// The "recover_role_pet" flag makes the migration run once, until prefs are cleared; after
		// that, state comes only from the per-id keys.
		var done = PlayerPrefs.GetInt("recover_role_pet").Equals(1);
		if (!done) {
			for (int i = 0; i < allPetList.Count; i++) {
				if (allPetList[i].costValue != 0) {
					// Paid pets take their lock state from the lockMemory key, default locked.
					// Free pets keep the unlock done in readXml.
					allPetList[i].IsLock = Convert.ToBoolean(PlayerPrefs.GetString( allPetList[i].lockMemory, "true" ));
				}				
				// The Level setter clamps to 30 and writes back to both keys; a missing
				// levelMemory key reads as 0.
				allPetList[i].Level = PlayerPrefs.GetInt(allPetList[i].levelMemory);
			}
			PlayerPrefs.SetInt("recover_role_pet", 1);
		}
	}
	
	/// <summary>
	/// Writes unlocked flags and level 30 under a fixed set of keys; nothing shown here calls it.
	/// </summary>
	public void oldUserTest () {
		PlayerPrefs.SetString("jueselock_3", "false"); 
		PlayerPrefs.SetInt("rolelevel_3", 30);
		PlayerPrefs.SetString("jueselock_5", "false"); 
		PlayerPrefs.SetInt("rolelevel_5", 30);
		PlayerPrefs.SetString("petlock_2", "false"); 
		PlayerPrefs.SetInt("petlevel_2", 30);
		PlayerPrefs.SetString("petlock_1", "false"); 
		PlayerPrefs.SetInt("petlevel_1", 30);
		PlayerPrefs.SetString("petlock_0", "false"); 
		PlayerPrefs.SetInt("petlevel_0", 30);
		PlayerPrefs.SetString("petlock_3", "false"); 
		PlayerPrefs.SetInt("petlevel_3", 30);
		PlayerPrefs.SetString("jueselock_9", "false"); 
		PlayerPrefs.SetInt("rolelevel_9", 30);
		PlayerPrefs.SetString("jueselock_1", "false"); 
		PlayerPrefs.SetInt("rolelevel_1", 30);
		PlayerPrefs.SetString("jueselock_11", "false"); 
		PlayerPrefs.SetInt("rolelevel_11", 30);
		PlayerPrefs.SetString("petlock_4", "false"); 
		PlayerPrefs.SetInt("petlevel_4", 30);
		PlayerPrefs.SetString("jueselock_6", "false"); 
		PlayerPrefs.SetInt("rolelevel_6", 30);
		PlayerPrefs.SetInt("levelGTQ", 30);
		PlayerPrefs.SetInt("levelBearda", 30);
		PlayerPrefs.SetInt("levelBearer", 30);
		PlayerPrefs.SetString("petlock_3", "false"); 
		PlayerPrefs.SetInt("petlevel_3", 30);
	}
}
