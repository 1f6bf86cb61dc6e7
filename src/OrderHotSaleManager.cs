/*
 * Registers itself with SVGameManager for user-blob save and restore in Awake and exposes a static
 * Instance from Start until OnDestroy. RandomHotSale only returns early or reads the level, and
 * the blob callbacks save an empty dictionary and restore nothing.
 */
using UnityEngine;

public class OrderHotSaleManager : MonoBehaviour , IUserBlobCallbacks2 {
	public static OrderHotSaleManager Instance;
	public string hotGoodId;
	
	public OrderHotSaleManager(){}
	
	public void Awake(){
		//注册回调函数
		SVGameManager.Instance.RegisterComponentForUserBlob(this);
	}
	
	// Use this for initialization
	void Start () {
		Instance = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnDestroy(){
		Instance = null;
	}
	
	/// <summary>
	/// Returns early when a hot good id is already set or no offer is passed. hotGoodId must be
	/// non-null, or the Equals call throws.
	/// </summary>
	public void RandomHotSale( ProtoMerchantOffer data = null ){
		if(!hotGoodId.Equals(string.Empty) || data == null)
			return;
		
		int level = SVLevelManager.Instance.Level;
	}
	
	#region IUserBlobCallbacks2 implementation	
	public BlobSaveDictionary GetBlobDataToSave () 
	{
		BlobSaveDictionary dict = new BlobSaveDictionary();
		return dict;
	}

	public void RestoreFromBlobData (System.Collections.Generic.Dictionary<string, object> dict) {		
		try{
			
		}catch{
			
		}
		
	}
	#endregion
}
