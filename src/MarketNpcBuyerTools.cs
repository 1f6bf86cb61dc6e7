using UnityEngine;
using LTComm;

/// <summary>
/// Start and Update are empty, so attaching this component changes no behaviour.
/// </summary>
public class MarketNpcBuyerTools : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
