using UnityEngine;

/// <summary>
/// Every callback here is empty, so the component does nothing.
/// </summary>
public class SocketEntityScript : MonoBehaviour {
	// Use this for initialization
	void Awake(){
	        
	}
	void Update () {
	}

    void OnTest() {

    }
}
