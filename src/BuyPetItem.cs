/*
 * Builds one entry of the pet shop grid. Setup names the object after the pet id, which
 * BuyPetDialog.OnPanelSnapped parses back, and places the pet's UI model inside petContainer on
 * the UI layer.
 */
using UnityEngine;

public class BuyPetItem : MonoBehaviour {

	public GameObject obj;
	public GameObject petContainer;
	public UILabel nameLabel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Loads the model from Resources by pet.modelUI, scales it evenly by pet.scale and places it
	/// 100 units back on z.
	/// </summary>
	public void Setup(Pet pet){
		gameObject.name = pet.id.ToString();
		obj = Instantiate( Resources.Load(pet.modelUI)) as GameObject;
		var trans = obj.transform;
		trans.parent = petContainer.transform;
		trans.localScale = new Vector3(pet.scale, pet.scale,pet.scale);
		obj.transform.localRotation = new Quaternion(0,-180 ,0,0);
		obj.transform.localPosition = new Vector3(0,0,-100);
		obj.layer = LayerMask.NameToLayer("UI");
		if (nameLabel != null) nameLabel.text = pet.name;
	}
}
