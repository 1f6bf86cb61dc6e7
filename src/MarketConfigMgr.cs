using UnityEngine;


public class MarketConfigMgr : MonoBehaviour {

    public static MarketConfigMgr instance = null;
	//npc速度倍率
	public float Npc_speedRate = 2f;

	// Use this for initialization
	void Start () {
        // Set only in Start, so readers before Start see null.
        instance = this;
	}
	
}
