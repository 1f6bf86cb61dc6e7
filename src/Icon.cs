/*
 * Models one role entry from the icon XML: ids, gender, atlas and sprite names, model and audio
 * asset names, and flags. Load copies every attribute. IsLock keeps the lock state in PlayerPrefs,
 * and pet looks up PetManager.allPetList. Together they keep one rule: a role that is unlocked
 * also unlocks its pet, both at load time and whenever IsLock is set to false. getRandomModelAni
 * remembers its last pick in oldModeAni so that two calls in a row differ when the list has more
 * than one entry.
 */
using UnityEngine;

public class Icon
{
	public int id;
	public string name;
	public int sex;
	public int index;
	public int petId;
	public string iconatlas;
	public string iconname;
	public string model;
	public string modelVisual;
	public string modelUI;
	public string audio;
	public string[] modelaniList;
	public string showani;
	public string particle;
	public string autoislock;
	public bool activity;
	public bool use;
	public bool isneeddownload;
	public string showposter;
	
	/// <summary>
	/// Last animation returned by getRandomModelAni. It is null until the first call, so the first
	/// draw always succeeds.
	/// </summary>
	string oldModeAni;
	
	public string payName;
	
	public Icon ()
	{
	}
	
	public static Icon Load (XMLNode node)
	{
		Icon icon = new Icon ();
		icon.id = System.Convert.ToInt32 (node.GetValue ("@id"));
		icon.name = node.GetValue ("@name");
		icon.sex = System.Convert.ToInt32 (node.GetValue ("@sex"));
		icon.index = System.Convert.ToInt32 (node.GetValue ("@index"));
		icon.petId = System.Convert.ToInt32 (node.GetValue ("@petId"));
		icon.iconatlas = node.GetValue ("@iconatlas");
		icon.iconname = node.GetValue ("@iconname");
		icon.model = node.GetValue ("@model");
		icon.modelVisual = node.GetValue ("@modelVisual");
		icon.modelUI = node.GetValue ("@modelUI");
		icon.audio = node.GetValue ("@audio");
		// StringSplitOptions.None keeps empty entries, so an empty attribute gives a one-element
		// array holding an empty string, and "a,,b" gives three entries.
		icon.modelaniList = node.GetValue ("@modelani").Split (new string[]{","}, System.StringSplitOptions.None);
		icon.showani = node.GetValue ("@showani");
		icon.particle = node.GetValue ("@particle");
		icon.autoislock = node.GetValue ("@autoislock");
		icon.activity = System.Convert.ToBoolean (node.GetValue ("@activity"));
		icon.use = System.Convert.ToBoolean (node.GetValue ("@use"));
		icon.isneeddownload = System.Convert.ToBoolean (node.GetValue ("@isneeddownload"));
		icon.showposter = node.GetValue ("@showposter");
		
		icon.payName = node.GetValue ("@payName");

		// IsLock reads PlayerPrefs, so a role unlocked in an earlier session also unlocks its pet
		// again on every load.
		if (!icon.IsLock && icon.pet != null && icon.pet.IsLock) {
			icon.pet.IsLock = false;
		}
		
		return icon;
	}
	
	/// <summary>
	/// Picks random indexes until the pick differs from the previous result; with a single entry
	/// that entry is returned on every call.
	/// </summary>
	public string getRandomModelAni ()
	{
		string ani = string.Empty;
		while (true) {
			int random = UnityEngine.Random.Range (0, modelaniList.Length);
			
			ani = modelaniList [random];
			
			if (ani != oldModeAni || modelaniList.Length == 1) {
				oldModeAni = ani;
				break;
			}
		}
		return ani;
	}
	
	public bool IsLock {
		set {
			// Stored as "True" or "False" under a key built from the id. The getter falls back to
			// the autoislock text, so that attribute must parse as a boolean.
			PlayerPrefs.SetString ("rolelock_" + id, System.Convert.ToString (value));
			// Only unlocking cascades to the pet; locking a role leaves its pet unchanged.
			if (!value && pet != null) {
				pet.IsLock = false;
			}
			PlayerPrefs.Save ();
		}
		
		get {
			return System.Convert.ToBoolean (PlayerPrefs.GetString ("rolelock_" + id, autoislock));
		}
	}
	
	public Pet pet {
		get {
			Pet pet = null;
			PetManager.allPetList.TryGetValue (petId, out pet);
			return pet;
		}
	}
	
	public int chargeId {
		get {
			// For example, ids 1 and 7 give 0 and id 6 gives 5; id 0 gives -1, because the C#
			// remainder keeps the sign of the dividend.
			int chargeId = (id - 1) % 6;
			return chargeId;
		}
	}
}
