/*
 * Spawns a walking model for each unlocked pet and keeps the scene in step with unlocks. In visit
 * mode Start does nothing. Otherwise it subscribes updatePet to PetManager.PayPetHandler and
 * starts a coroutine that waits for the walkable map before adding pets. petList and petObjs, both
 * keyed by pet id, track what has been spawned, so a pet is added only once and can be destroyed
 * by id.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System.Collections.Generic;

public class PetWalkManager : MonoBehaviour {
	public static PetWalkManager Instance;
	/// <summary>
	/// Tuning values passed to each WalkPet.Init.
	/// </summary>
	public float maxDistance = 1000f;
	public float minDistance = 500f;
	public float speedM = 50f;
	public float speedR = 10f;
	
	Dictionary<int, Pet> petList = new Dictionary<int, Pet>();
	Dictionary<int, GameObject> petObjs = new Dictionary<int, GameObject>();
	
	void Awake () {
		Instance = this;
	}
	
	void Start () {
		if (SVGameManager.VisitMode){
			return;
		}
		PetManager.PayPetHandler += updatePet;
		StartCoroutine( initFriHero() );
	}
	
	void Update () {
	
	}
	
	void OnDestroy( )
	{
		PetManager.PayPetHandler -= updatePet;
		Instance = null;
	}
	
	/// <summary>
	/// Waits one frame at a time until the walkable map exists, then adds each unlocked pet from
	/// the static list.
	/// </summary>
	IEnumerator initFriHero()
	{
		while (WalkableAreaController.Instance._map == null) {
			yield return null;
		}
			
		foreach( Pet p in PetManager.allPetList.Values )
		{
			if (!p.IsLock) {
				addPet(p);	
			}
		}
	}
	
	void updatePet(int type, Pet pet){
		if (pet == null) {
			return;
		}
		// Type -1 removes the pet and type 1 adds it; other values are ignored.
		if (type == -1) {
			destoryPet(pet.id);
		} else if (type == 1) {
			addPet(pet);
		}
	}
	
	void addPet(Pet pet)
	{
		// The id goes into petList before the model loads, so a pet whose modelVisual asset fails
		// to load is recorded but gets no object.
		if (pet == null || petList.ContainsKey(pet.id)) {
			return;
		}
		petList.Add(pet.id, pet);
								
		var modelObj = SVAssetManager.Load<GameObject>(pet.modelVisual);
		if (modelObj != null) {
			var go = (GameObject)GameObject.Instantiate(modelObj);
			setModel(go, pet);
		}
	}
	
	private void setModel(GameObject go, Pet pet) 
	{
		go.name = pet.name;
		var scale = go.transform.localScale;
		// Re-applies the prefab's own local scale after parenting, so the model keeps its authored
		// size under this object.
		go.transform.parent = gameObject.transform;
		go.transform.localScale = scale;
		
		var petMgr = go.AddComponent<WalkPet>();
		petMgr.Init(pet, maxDistance, minDistance, speedM, speedR);
		petObjs.Add(pet.id, go);
	}
	
	private void destoryPet (int id)
	{
		if (petList.ContainsKey(id)) {
			petList.Remove(id);
		}
		GameObject go;
		if (petObjs.TryGetValue(id, out go)) {
			petObjs.Remove(id);
			GameObject.Destroy(go);
		}
	}
}
