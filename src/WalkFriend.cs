/*
 * Moves a character over the walkable map by switching between a one-shot idle animation and a
 * walk along a searched path. Init puts it on a random walkable tile and starts it idle or
 * walking. Update dispatches on state each frame. When an idle or touch animation ends, setWalk
 * gets a path from WalkableAreaController, thins it with dealWithPoint, and updateWalk follows it
 * back to idle. setTouch plays a touch animation and a random voice clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WalkFriend : MonoBehaviour 
{
	private HeroBehavior _behavior=null;
	public float maxDistance;
	public float minDistance;
	public float speedM;
	public float speedR;
	private WalkState state=WalkState.State_Idle;
	
	private Vector3 destPos;
	/// <summary>
	/// Waypoints in walking order from dealWithPoint; curIndex is the next one to reach and is
	/// reset to 0 by each successful setWalk.
	/// </summary>
	private Vector3[] pathList=null;
	private int curIndex=0;
	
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
	}
	
	public void Init(HeroBehavior behavior,float maxDistance,float mindistance,float speedm,float speedr)
	{
		_behavior = behavior;
		this.maxDistance = maxDistance;
		minDistance = mindistance;
		speedM = speedm;
		speedR = speedr;
		gameObject.layer = LayerMask.NameToLayer("Entities");
		// A zero previous position turns off the distance check in getRandomPos, so any walkable
		// tile can be the spawn point.
		Vector3 pos = getRandomPos(Vector3.zero);
		gameObject.transform.position = pos;
		// Range with int arguments excludes the upper bound, so num is 0 or 1, giving idle or
		// walking with equal odds.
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
		int num = UnityEngine.Random.Range(0,FriendWalkManager.Instance.idleAniList.Length);
		string ani = FriendWalkManager.Instance.idleAniList[num];
		playAnimation(ani,false);
	}
	
	public void setTouch()
	{
		setState(WalkState.State_Touch);
		playAnimation(FriendWalkManager.Instance.touchAni,false);
		// sex 0 picks the male folder and any other value the female one; one clip from the whole
		// folder is drawn at random.
		string path = _behavior.FriInfo.sex == 0 ? "sounds/male" : "sounds/female";
		AudioClip[] clips = Resources.LoadAll<AudioClip>(path);
		AudioListener audioListener = Camera.main.gameObject.GetComponent<AudioListener>();
		if(audioListener == null){
			audioListener = Camera.main.gameObject.AddComponent<AudioListener>();
		}
		AudioSource _as = audioListener.GetComponent<AudioSource>();
		AudioClip clip = clips[UnityEngine.Random.Range(0,clips.Length)];
		if(_as != null)
		{
			// A clip with the same name as the current one is not restarted; audioCallback clears
			// the clip when playback stops so it can be chosen again.
			if(_as.clip == null || (_as.clip != null && !_as.clip.name.Equals(clip.name)))
			{
		    	if (NGUITools.soundVolume > 0.01f)
				{
					_as.clip = clip;
					_as.Play();
					StartCoroutine(audioCallback(_as));
				}		
			}
		}
	}
	
	private void setWalk()
	{
		setState(WalkState.State_Walk);
		Vector3 curPos = gameObject.transform.position;
		destPos = getRandomPos(curPos);
		Vector3[] _list =	WalkableAreaController.Instance.SearchPath(curPos,destPos);
		pathList = dealWithPoint(_list);
		if(pathList == null || pathList.Length <= 1)
		{
			setIdle();
			return;
		}
		playAnimation(FriendWalkManager.Instance.walkAni,true);
		curIndex = 0;
	}
	
	private void updateIdle()
	{
		// Idle clips use WrapMode.Once, so isPlaying turns false when one ends and a new walk
		// begins.
		if(!gameObject.GetComponent<Animation>().isPlaying)
		{
			setWalk();
		}
	}
	
	private void updateWalk()
	{
		Vector3 prePos = gameObject.transform.position;
		Vector3 curPos = pathList[curIndex];
		Vector3 v = curPos - gameObject.transform.position;
		Quaternion r = Quaternion.LookRotation(v);
		// Moves along its own forward axis while turning gradually toward the waypoint, so the
		// route curves; speedR times deltaTime is the Lerp fraction per frame.
		gameObject.transform.Translate(Vector3.forward * speedM * Time.deltaTime);
		gameObject.transform.rotation = Quaternion.Lerp(gameObject.transform.rotation,r,speedR*Time.deltaTime);
		// A waypoint counts as reached within 10 units. After the last one the position snaps to
		// it and the state becomes idle, so this method stops running before curIndex is read
		// again.
		if(Vector3.Distance(gameObject.transform.position,curPos) < 10)
		{
			curIndex ++;
			if(curIndex >= pathList.Length )
			{
				gameObject.transform.position = curPos;
				setIdle();
			}	
		}
		if(Vector3.Distance(gameObject.transform.position,prePos) == 0 )
		{
			setIdle();
		}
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
			// Draws tiles until one has move cost 1 and, unless prePos is zero, lies strictly
			// between minDistance and maxDistance. With a tile size of 20, tile (3,5) becomes
			// (60,0,100).
			int x = UnityEngine.Random.Range(0,WalkableAreaController.Instance._map.Length);
			int z = UnityEngine.Random.Range(0,WalkableAreaController.Instance._map[x].Length);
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
					// Keeps v2 only where the step changes. For
					// (0,0,0),(10,0,0),(20,0,0),(20,0,10) it keeps (20,0,0); with both ends the
					// reversed result is (20,0,10),(20,0,0),(0,0,0).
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
		// A missing state is filled by adding the same-named clip from FriendWalkManager.clips;
		// either path cross-fades over 0.5 seconds.
		AnimationState anis = gameObject.GetComponent<Animation>()[ani];
		if(anis != null)
		{
			anis.wrapMode = loop ? WrapMode.Loop : WrapMode.Once;
			gameObject.GetComponent<Animation>().CrossFade(ani,0.5f);
		}
		else if(FriendWalkManager.Instance.clips != null)
		{
			foreach(AnimationClip clip in FriendWalkManager.Instance.clips)
			{
				if(clip.name == ani)
				{
					if(gameObject.GetComponent<Animation>()[ani] == null)
					{
						gameObject.GetComponent<Animation>().AddClip(clip,ani);
						gameObject.GetComponent<Animation>()[ani].wrapMode = loop ? WrapMode.Loop : WrapMode.Once;
						gameObject.GetComponent<Animation>().CrossFade(ani,0.5f);
					}
				}
			}
		}
	}
	
	private IEnumerator audioCallback(AudioSource audio)
    {
        while (audio.isPlaying) yield return null;
        audio.clip = null;
    }
}
