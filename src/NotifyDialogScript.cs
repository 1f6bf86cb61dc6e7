using UnityEngine;

/// <summary>
/// Holds grid and label prefab references; Start and Update do nothing.
/// </summary>
public class NotifyDialogScript : MonoBehaviour
{
    public UITable grid;
    public GameObject labelPrefab;
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

}
