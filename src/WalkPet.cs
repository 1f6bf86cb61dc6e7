/*
 * Moves a pet across the walkable map with the same idle and walk cycle, using the pet's own
 * animation names. Init also starts a 60-second timer. Once it expires, Update calls
 * CreateSeedPick every frame, which spawns one reward pick over the pet. Tapping the pick or
 * touching the pet runs OnTap, which grants the reward as a doober, restarts the timer and removes
 * the pick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WalkPet : MonoBehaviour 
{
	private const float SubTime = 60f;
	
	private Pet _pet;
	public float maxDistance;
	public float minDistance;
	public float speedM;
	public float speedR;
	Transform _trans;
	private WalkState state = WalkState.State_Idle;
	
	private Vector3 destPos;
	private Vector3[] pathList = null;
	private int curIndex = 0;
	/// <summary>
	/// Time.time after which Update tries to spawn a pick; only Init and OnTap move it forward.
	/// </summary>
	private float time;
	
	private SVGuitarPick _pick;
	private string rewardId;
	private int rewardAmount;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(state == WalkState.State_Idle)
			updateIdle();
		else if(state == WalkState.State_Touch)
			updateIdle();
		else if(state == WalkState.State_Walk)
			updateWalk();
		// CreateSeedPick returns early while a pick exists or in visit mode, so calling it every
		// frame past the deadline spawns at most one pick.
		if(Time.time > time)
			CreateSeedPick();
	}
	
	public void Init(Pet pet,float maxDistance,float mindistance,float speedm,float speedr)
	{
		_pet = pet;
		this.maxDistance = maxDistance;
		minDistance = mindistance;
		speedM = speedm;
		speedR = speedr;
		_trans = gameObject.transform;
		time = Time.time + SubTime;
		gameObject.layer = LayerMask.NameToLayer("Entities");
		
		// The start position is a random point in a fixed box, x 1200 to 1600 and z 800 to 1000,
		// rather than a chosen walkable tile.
		float x = UnityEngine.Random.Range(1200f,1600f);
		float z = UnityEngine.Random.Range(800f,1000f);
		Vector3 pos = new Vector3(x,0,z);
		_trans.position = pos;
		int num = UnityEngine.Random.Range(0,2);
		switch(num)
		{
		case 0:
			setIdle();
			break;
		case 1:
			setWalk();
			break;
		default:
			setIdle();
			break;
		}
	}
	
	private void setIdle()
	{
		setState(WalkState.State_Idle);
		int num = UnityEngine.Random.Range(0,_pet.idleAniList.Length);
		string ani = _pet.idleAniList[num];
		playAnimation(ani,false);
	}
	
	public void setTouch()
	{
		// Touching the pet collects the pending reward instead of playing a touch animation; with
		// no pick it does nothing.
		OnTap();
	}
	
	private void setWalk()
	{
		setState(WalkState.State_Walk);
		Vector3 curPos = _trans.position;
		destPos = getRandomPos(curPos);
		Vector3[] _list =	WalkableAreaController.Instance.SearchPath(curPos,destPos);
		pathList = dealWithPoint(_list);
		if(pathList == null || pathList.Length <= 1)
		{
			setIdle();
			return;
		}
		playAnimation(_pet.walkAni,true);
		curIndex = 0;
	}
	
	private void updateIdle()
	{
		if(!gameObject.GetComponent<Animation>().isPlaying)
		{
			setWalk();
		}
	}
	
	private void updateWalk()
	{
		Vector3 prePos = gameObject.transform.position;
		// pathList has at least two entries here, because setWalk goes idle on shorter paths and
		// reaching the end also switches to idle.
		Vector3 curPos = pathList[curIndex];
		Vector3 v = curPos - gameObject.transform.position;
		Quaternion r = Quaternion.LookRotation(v);
		gameObject.transform.Translate(Vector3.forward * speedM * Time.deltaTime);
		gameObject.transform.rotation = Quaternion.Lerp(gameObject.transform.rotation,r,speedR*Time.deltaTime);
		// A waypoint is reached within 10 units; after the last one the pet snaps to it and idles.
		if(Vector3.Distance(gameObject.transform.position,curPos) < 10)
		{
			curIndex ++;
			if(curIndex >= pathList.Length )
			{
				gameObject.transform.position = curPos;
				setIdle();
			}	
		}
		// Zero movement in a frame, such as with speedM or deltaTime at zero, ends the walk.
		if(Vector3.Distance(gameObject.transform.position,prePos) == 0 )
		{
			setIdle();
		}
	}
	
	private void CreateSeedPick()
	{
		if(SVGameManager.VisitMode || _pick != null)
			return;
		// rand runs from 0 to 99, so below 50 gives 20 coins and the rest give one key, each with
		// even odds.
		int rand = UnityEngine.Random.Range(0,100);
		string itemId;
		if(rand < 50)
		{
			itemId = "currency-soft-001";
			rewardId = "coin";
			rewardAmount = 20;
		}
		else
		{
			itemId = "currency-hard-001";
			rewardId = "key";
			rewardAmount = 1;
		}
		_pick = SVGuitarPickManager.Instance.SpawnPick(gameObject.transform, 0f, itemId);
        _pick.ShowProgressLabel = false;
        _pick.ShowProgressBar = false;
        _pick.gameObject.SetActive(true);
        _pick.feelingBubble.SetActive(true);
		_pick.isEmotion = true;
		// The pick's click goes through the same OnTap as touching the pet.
		_pick.ClickHandler += () => {
			OnTap();	
		};
	}
	
	private void DestroyPick()
	{
		if(_pick != null)
		{
			SVGuitarPickManager.Instance.Remove(_pick);
			Destroy(_pick.gameObject);
			_pick = null;
		}
	}
	
	private void OnTap()
	{
		if(_pick == null)	return;
		// The doober starts at the pick's position, so this runs before DestroyPick clears _pick.
		DooberReward(rewardId, rewardAmount,_pick.transform.position);
		// The next pick can appear no sooner than 60 seconds after collection.
		time = Time.time + SubTime;
		DestroyPick();
	}
	
	private void DooberReward(string resourceName, int amount,Vector3 loc)
	{
		GameObject go = SVUIManager.Instance.CreateMyDoober(resourceName, amount, loc,0,true,1,0,false);
		MyDoober doober = go.GetComponent<MyDoober>();
		// x and y come from the pick while z is forced to -1; text alpha 0 makes the amount label
		// transparent.
		doober.transform.position = new Vector3(loc.x, loc.y, -1f);
		doober.pauseTime = 1f;
		doober.textColor = new Color(1,1,1,0);
		doober.enableDooberSize = false;
		doober.flyPos = Vector3.zero;
		doober.showParticle = false;
	}
	
	private void setState(WalkState state)
	{
		this.state = state;
	}
	
	private Vector3 getRandomPos(Vector3 prePos)
	{
		Vector3 randomPos;
		float tilesize = (float)SVProtoDatabase.GetSetting("tileSize");
		while(true)
		{
			int x = UnityEngine.Random.Range(0,WalkableAreaController.Instance._map.Length);
			int z = UnityEngine.Random.Range(0,WalkableAreaController.Instance._map[x].Length);
			// Tiles with move cost 1 qualify; a zero prePos skips the distance bounds, otherwise
			// the distance must lie strictly between minDistance and maxDistance.
			if(WalkableAreaController.Instance._map[x][z]._moveCost == 1)
			{ 
				randomPos = new Vector3(x*tilesize,0,z*tilesize);
				if(prePos.Equals(Vector3.zero) || (Vector3.Distance(prePos,randomPos) > minDistance && Vector3.Distance(prePos,randomPos) < maxDistance))
				{
					break;
				}
			}
		}
		return randomPos;
	}
	
	public Vector3[] dealWithPoint(Vector3[] pointlist)
	{
		if(pointlist != null &&  pointlist.Length > 1)
		{
			List<Vector3> list = new  List<Vector3>();
			list.Add(pointlist[0]);
			if(pointlist.Length > 2)
			{
				for(int i=0;i<pointlist.Length-2;i++)
				{
					Vector3 v1 = pointlist[i];
					Vector3 v2 = pointlist[i+1];
					Vector3 v3 = pointlist[i+2];
					// Only points where the step direction changes survive; both ends are kept and
					// the list is reversed before returning.
					if(v2 - v1 != v3 - v2)
					{
						list.Add(v2);
					}
				}
			}
			list.Add(pointlist[pointlist.Length-1]);
			list.Reverse();
			return list.ToArray();
		}
		return pointlist;
	}
	
	private void playAnimation(string ani,bool loop)
	{
		// A name with no state on the Animation component is ignored, so nothing new is
		// cross-faded.
		AnimationState anis = gameObject.GetComponent<Animation>()[ani];
		if(anis != null)
		{
			anis.wrapMode = loop ? WrapMode.Loop : WrapMode.Once;
			gameObject.GetComponent<Animation>().CrossFade(ani,0.5f);
		}
	}
	
	private IEnumerator audioCallback(AudioSource audio)
    {
        while (audio.isPlaying) yield return null;
        audio.clip = null;
    }
}
