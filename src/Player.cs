/*
 * Holds the player's profile values as properties and persists them through the user-blob save
 * system it registers with in Awake. GetBlobDataToSave writes each property under its own name and
 * RestoreFromBlobData reads the same keys back, so the two key lists must match.
 */
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour, IUserBlobCallbacks2 {
	public Player(){}
	
	public void Awake(){
		SVGameManager.Instance.RegisterComponentForUserBlob(this);
	}
	
	void Start ()
	{		
	}
	
	void Update ()
	{
	}
	
	public BlobSaveDictionary GetBlobDataToSave () {
		BlobSaveDictionary dict = new BlobSaveDictionary();		
		dict.Add("id", id);
		dict.Add("isFirst", isFirst);
		dict.Add("sex", sex);
		dict.Add("iconType", iconType);
		dict.Add("iconId", iconId);
		dict.Add("name", name);
		dict.Add("isRegister", isRegister);
		dict.Add("vip", vip);
		dict.Add("recharge", recharge);
		return dict;
	}
	
	public void RestoreFromBlobData (Dictionary<string, object> dict){
		// The third argument of each GetOrDefault call is the fallback for that key: id -1,
		// isFirst true, sex 0, iconType 0, iconId 1, a fixed guest name, isRegister false, vip 0
		// and recharge 0.
		this.id = System.Collections.Generic.LTUtil.GetOrDefault( dict, "id", -1 );
		this.isFirst = System.Collections.Generic.LTUtil.GetOrDefault( dict, "isFirst", true );
		this.sex = System.Collections.Generic.LTUtil.GetOrDefault( dict, "sex", 0 );
		this.iconType = System.Collections.Generic.LTUtil.GetOrDefault( dict, "iconType", 0 );
		this.iconId = System.Collections.Generic.LTUtil.GetOrDefault( dict, "iconId", 1 );
		this.name = System.Collections.Generic.LTUtil.GetOrDefault( dict, "name", "游客" );
		this.isRegister = System.Collections.Generic.LTUtil.GetOrDefault( dict, "isRegister", false );
		this.vip = System.Collections.Generic.LTUtil.GetOrDefault( dict, "vip", 0 );
		this.recharge = System.Collections.Generic.LTUtil.GetOrDefault( dict, "recharge", 0 );
	}
	
	public int id{get;set;}
	public bool isFirst{get;set;}
	public int sex{get;set;}
	public int iconType{get;set;}
	public int iconId{get;set;}
	/// <summary>
	/// Hides the inherited Object.name, so player.name reads this stored value rather than the
	/// GameObject's name.
	/// </summary>
	public string name{get;set;}
	public bool isRegister{get;set;}
	public int vip{get;set;}
	public int recharge{get;set;}
}
