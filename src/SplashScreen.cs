using UnityEngine;
using System;

/// <summary>
/// Loads LoadScenes once duration seconds have passed since Start.
/// </summary>
public class SplashScreen : MonoBehaviour {

	public string LoadScenes;
	public double duration;
	DateTime loadTime;
	// Use this for initialization
	void Start () {
		loadTime = DateTime.Now.AddSeconds(duration);
	}
	
	// Update is called once per frame
	void Update () {
		if(DateTime.Now>=loadTime)
			Application.LoadLevel(LoadScenes);
	}
}
