/*
 * Drives a character that arrives by truck, idles, walks to and works around a construction site,
 * cheers and walks home. Behaviour is a layered state machine: each layer keeps a requested state
 * and a current state, and on the frame they differ it runs that state's Init once before copying
 * the request over. After that it runs the current state's Update every frame. Other code requests
 * top-level states through setState and supplies mBuildEntity and ChunkEntitiesComplete before
 * building starts. MoveController moves the same GameObject along waypoint lists at constant
 * speed, and the spiral helpers compute a separate timed curved path.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BuildingHero : MonoBehaviour 
{
	/// <summary>
	/// Static, so one value is shared by every instance. When false, the truck arrival ends with
	/// the hero standing idle where the truck was, because BornLetOffUpdate only advances to
	/// Born_WalkTo when this is true.
	/// </summary>
	public static bool autoBarn = true;
	public string Action_CarUpdown;

	/// <summary>
	/// Read only in IdleIdleUpdate. Logic_Er sometimes patrols; any other value always goes to
	/// Idle_Still.
	/// </summary>
	public IdleLogicType logicType;

	public enum IdleLogicType
	{
		Logic_Da,
		Logic_Er,
	}

	public string Action_Walk = "xd_nc_walk";
	public string Action_Idle1 = "xd_nc_idle_1";
	public string Action_Idle2 = "xd_nc_idle_2";
	public string Action_Cheer = "xd_nc_cheer";
	public string Action_Build1 = "xd_nc_build_1";
	public string Action_Build2 = "xd_nc_build_2";
	public string Action_BulidRest = "xd_nc_build_rest_1";
	public string Action_Rest = "xd_nc_rest";
	public string Action_LookAround = "xd_nc_lookaround";

	public string Action_Water_1 = "xd_nc_water_1";
	public string Action_Water_2 = "xd_nc_water_2";
	public string Action_Water_Rest_1 = "xd_nc_water_rest_1";

	/// <summary>
	/// Used only as speeds passed to MoveController for the home and path walks, not for the
	/// Lerp-based patrol and circling moves.
	/// </summary>
	public float Cross_FadeTime = 1f;
	public float Cross_NormalizedTime = 0.5f;

	//---------------------transform param
	public float Transform_MoveSpeed = 2f;
	/// <summary>
	/// Multiplied by Time.deltaTime and used as a Lerp factor, so each frame covers a fraction of
	/// the remaining turn or distance rather than a fixed amount.
	/// </summary>
	public float Transform_RotateSpeed = 10f;

	
	public float test_Move = 2f;
	public float test_R = 10f;

	//---------------
	public Transform mBornPos;
	public Transform mPatrolTrans;

	/// <summary>
	/// True while the hero is at home. WalkToInit then first walks the homeOut route before
	/// following the searched path.
	/// </summary>
	public bool mInHome = true;

	/// <summary>
	/// When false, building and completion skip walking: WalkToInit teleports to the site,
	/// WalkToUpdate jumps to Build_Idle, and BuildComplete resets the hero to mBornPos in Idle.
	/// </summary>
	public bool ChunkEntitiesComplete = true;

	public enum States
	{
		State_None = -1,
		State_Barn,
		State_Idle,
		State_Building,
		State_BuildComplete,
	}

	public GameObject PathToBarnObj;

	private PathWayContoller PathWay;
	private MoveController mHomeMoveController = new MoveController();
	private MoveController mWalkMoveController = new MoveController();

	/// <summary>
	/// mNew* fields hold the requested state and the matching m* fields the state whose Init has
	/// already run. The same pattern repeats for every sub-state enum below.
	/// </summary>
	public States mHeroState = States.State_None;
	public States mNewHeroState = States.State_None;

	public enum BornStates
	{
		Born_None = -1,
		Born_Letoff,
		Born_WalkTo,
	}
	
	public BornStates mNewBornState = BornStates.Born_None;
	public BornStates mBornState = BornStates.Born_None;

	//----------------------------Idle
	public enum IdleStates
	{
		Idle_None = -1,
		Idle_Idle,
		Idle_Still,
		Idle_Patrol,
		Idle_Cheer,
	}

	public IdleStates mNewIdleState = IdleStates.Idle_None;
	public IdleStates mIdleState = IdleStates.Idle_None;

	//-------------------------Building
	public enum BuildStates
	{
		Build_None = -1,
		Build_WalkTo,
		Build_Idle,
		Build_Around,
		Build_Working,
		Build_Rest,
	}

	public BuildStates mNewBuildState = BuildStates.Build_None;
	public BuildStates mBuildState = BuildStates.Build_None;

	public const float BuildAroundDistance = 10f;
	public const float CropAroundDistance = 20f;

	/// <summary>
	/// Margin added around the site footprint when Prepare lays out the circling points. Prepare
	/// sets it to 20 for crop or tree sites and 10 otherwise.
	/// </summary>
	private float AroundDistance = BuildAroundDistance;

	public enum CompleteStates
	{
		Complete_None = -1,
		Complete_Cheer,
		Complete_WalkBack,
	}

	public CompleteStates mNewCompleteState = CompleteStates.Complete_None;
	public CompleteStates mCompleteState = CompleteStates.Complete_None;

	//----------------------------Tools
	public enum BuildTools
	{
		Tools_None = -1,
		Tools_Hammer,
		Tools_WaterCan,
	}

	public GameObject mHammer;
	public GameObject mWaterCan;

	public BuildTools mTool = BuildTools.Tools_None;

	//-------------------------Working
	public List<Vector3> mAroudPoint = new List<Vector3>();
	public int mAroudPosIndex;
	/// <summary>
	/// Step of +1 or -1 through mAroudPoint while circling. It keeps its previous value when the
	/// random destination equals the current index.
	/// </summary>
	public int mAroudDir = 1;
	public int mAroudDestIndex;

	public Vector3 mDestPos;
	public Quaternion mDestRotation;

	private Quaternion mOriginalRotaion;

	//------------------------Build Entity
	public string mName;

	public GameObject mBuildEntity;

	public GameObject mGhost;

	/// <summary>
	/// Route out of the home area. It is walked forwards when leaving (WalkToInit) and reversed
	/// when returning (WalkBackInit).
	/// </summary>
	public Transform[] homeOut;

	private Animation mAnimation;

	//-------------------------
	private bool mCanBuiding;

	public Renderer render;

	public bool isCarLetOff;

	public bool isBarnWalkEnd;

	public GameObject truckbear;

	public string Truck_Bear;

	/// <summary>
	/// Caches components used every frame. PathToBarnObj must carry a PathWayContoller, or PathWay
	/// stays null and the barn walk fails.
	/// </summary>
	void Awake()
	{
		mAnimation = gameObject.GetComponent<Animation>();

		mOriginalRotaion = gameObject.transform.rotation;
		PathWay = PathToBarnObj.GetComponent<PathWayContoller>();
	}

	// Use this for initialization
	void Start() 
	{
		// Only after these quest checks is the hero placed at mBornPos and idled. Otherwise the
		// state stays None and Update does nothing until other code calls setState.
		if(SVQuestManager.isQuestCompleted("FTUE_PHASE1_01"))
		{
			if(SVLevelManager.CurLevel > 1 ||
			   SVQuestManager.isQuestCompleted("FTUE_PHASE1_01-1"))
			{
				gameObject.transform.position = mBornPos.position;
				
				// A building request made before Start runs is kept rather than overwritten by
				// Idle.
				if(mNewHeroState != States.State_Building)
				{
					setState(States.State_Idle);
					SetUseTool(BuildTools.Tools_None);
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update() 
	{
		// Init runs before mHeroState is updated, so it fires exactly once per change. State_None
		// has no case, so nothing runs.
		if(mNewHeroState != mHeroState)
		{
			switch(mNewHeroState)
			{
			case States.State_Barn:
				BarnInit();
				break;

			case States.State_Idle:
				IdleInit();
				break;

			case States.State_Building:
				BuildingInit();
				break;
				
			case States.State_BuildComplete:
				BuildCompleteinit();
				break;
			}

			mHeroState = mNewHeroState;
		}

		switch(mNewHeroState)
		{
		case States.State_Barn:
			BarnUpdate();
			break;
			
		case States.State_Idle:
			IdleUpdate();
			break;
			
		case States.State_Building:
			Building();
			break;
			
		case States.State_BuildComplete:
			BuildComplete();
			break;
		}
	}

	public void setState(States state)
	{
		mNewHeroState = state;
	}

	#region  Barn

	//-------------------------------Barn Func--------------------//
	void BarnInit()
	{
		// Looks up the truck object by name each time the barn state starts. If it is not found,
		// the let-off and walk steps do nothing and the hero stays in the barn state.
		truckbear = GameObject.Find(Truck_Bear);

		mNewBornState = BornStates.Born_Letoff;
		isCarLetOff = false;
	}

	void BarnUpdate()
	{
		if(mNewBornState != mBornState)
		{
			switch(mNewBornState)
			{
			case BornStates.Born_Letoff:
				BornLetOffInit();
				break;

			case BornStates.Born_WalkTo:
				BornWalkToInit();
				break;
			}

			mBornState = mNewBornState;
		}

		switch(mNewBornState)
		{
		case BornStates.Born_Letoff:
			BornLetOffUpdate();
			break;

		case BornStates.Born_WalkTo:
			BornWalkToUpdate();
			break;
		}
	}

	void BornLetOffInit()
	{
		if(truckbear != null)
		{
			// The hero renderer is hidden while the truck animation plays and shown again in
			// BornLetOffUpdate.
			truckbear.GetComponent<Animation>().Play(Action_CarUpdown);

			if(render != null)
			{
				render.enabled = false;
			}
		}
	}

	void BornLetOffUpdate()
	{
		if(truckbear != null)
		{
			// isCarLetOff makes this block run once. Later frames would otherwise keep
			// repositioning the hero and replaying the idle clip.
			if(!truckbear.GetComponent<Animation>().isPlaying && !isCarLetOff)
			{
				gameObject.transform.position = truckbear.transform.position;
				truckbear.SetActive(false);

				PlayAnimation(Action_Idle1);

				isCarLetOff = true;

				if(render != null)
				{
					render.enabled = true;
				}

				if(autoBarn)
					mNewBornState = BornStates.Born_WalkTo;
			}
		}
	}

	void BornWalkToInit()
	{
		if(truckbear != null)
		{
			PlayAnimation(Action_Walk);
			PathWay.StartWay(null);
		}
	}

	void BornWalkToUpdate()
	{
		// Polled every frame. When the path walk reports done, the hero switches straight to the
		// top-level Idle state.
		if(PathWay.isWayMoveOver())
		{
			PlayAnimation(Action_Idle1);

			isBarnWalkEnd = true;
			mNewHeroState = States.State_Idle;
		}
	}
	#endregion

	#region  Idle

	//---------------------------------Idle Func
	void IdleInit()
	{
		mNewIdleState = IdleStates.Idle_Idle;
		
		SetUseTool(BuildTools.Tools_None);
		// Restores the facing captured in Awake, undoing any turn made while walking or working.
		gameObject.transform.rotation = mOriginalRotaion;
		
		mInHome = true;
	}

	void IdleUpdate()
	{
		if(mNewIdleState != mIdleState)
		{
			switch(mNewIdleState)
			{
			case IdleStates.Idle_Idle:
				IdleIdleInit();
				break;

			case IdleStates.Idle_Patrol:
				IdlePatrolInit();
				break;

			case IdleStates.Idle_Cheer:
				IdleCheerInit();
				break;

			case IdleStates.Idle_Still:
				IdleStillInit();
				break;
			}

			mIdleState = mNewIdleState;
		}

		switch(mIdleState)
		{
		case IdleStates.Idle_Idle:
			IdleIdleUpdate();
			break;

		case IdleStates.Idle_Patrol:
			IdlePatrolUpdate();
			break;

		case IdleStates.Idle_Cheer:
			IdleCheerUpdate();
			break;

		case IdleStates.Idle_Still:
			IdleStillUpdate();
			break;
		}
	}
	
	void IdleIdleInit()
	{
		PlayAnimation(Action_Idle1);
	}

	void IdleIdleUpdate()
	{
		// In visit mode the hero stays in Idle_Idle and never patrols or plays still animations.
		if(SVGameManager.VisitMode)
		{
			return;
		}

		if(logicType == IdleLogicType.Logic_Er)
		{
			// Random.Range with ints excludes the maximum, giving 0–99. Values 0–69 (70%) patrol
			// and 70–99 (30%) stand still. The choice is made on the first Idle_Idle frame, so
			// Idle_Idle itself lasts a single frame.
			int rdmi = UnityEngine.Random.Range(0, 100);
			if(rdmi < 70)
			{
				mNewIdleState = IdleStates.Idle_Patrol;
			}
			else
			{
				mNewIdleState = IdleStates.Idle_Still;
			}
		}
		else
		{
			mNewIdleState = IdleStates.Idle_Still;
		}
	}

	void IdlePatrolInit()
	{
		float borndis = Vector3.Distance(mBornPos.position, gameObject.transform.position);
		float patroldis = Vector3.Distance(mPatrolTrans.position, gameObject.transform.position);

		// Heads for whichever point is farther away. Standing near mBornPos sends the hero to
		// mPatrolTrans and the reverse, so repeated patrols go back and forth.
		if(borndis < patroldis)
		{
			mDestPos = mPatrolTrans.position;
		}
		else
		{
			mDestPos = mBornPos.position;
		}

		PlayAnimation(Action_Walk);
	}
	
	void IdlePatrolUpdate()
	{
		Vector3 dir = mDestPos - gameObject.transform.position;

		Quaternion newrotation = Quaternion.LookRotation(dir);
		gameObject.transform.rotation = Quaternion.Lerp(gameObject.transform.rotation,
		                                                newrotation,
		                                                Transform_RotateSpeed * Time.deltaTime);

		// The Lerp factor is 2 * dt * 0.25. At 60 fps that is about 0.0083 of the remaining
		// distance per frame, so movement slows as it nears the target.
		gameObject.transform.position = Vector3.Lerp(gameObject.transform.position,
		                                             mDestPos,
		                                             Transform_MoveSpeed * Time.deltaTime * 0.25f);

		float distantce = Vector3.Distance(mDestPos, gameObject.transform.position);
		// Patrol ends once within 100 units of the target, well before the Lerp would reach it.
		if(distantce < 100)
		{
			mNewIdleState = IdleStates.Idle_Idle;
		}
	}

	void IdleStillInit()
	{
		// Rolls 0–99: 0–29 look-around, 30–59 Idle1, 60–99 Idle2, i.e. 30/30/40 percent.
		int rdmj = UnityEngine.Random.Range(0, 100);
		if(rdmj < 30)
		{
			PlayAnimation(Action_LookAround);
		}
		else if(rdmj >= 30 && rdmj < 60)
		{
			PlayAnimation(Action_Idle1);
		}
		else if(rdmj >= 60)
		{
			PlayAnimation(Action_Idle2);
		}
	}

	void IdleStillUpdate()
	{
		// Waits for the chosen clip to finish before returning to Idle_Idle to roll again.
		if(!mAnimation.isPlaying)
		{
			mNewIdleState = IdleStates.Idle_Idle;
		}
	}

	void IdleCheerInit()
	{
		PlayAnimation(Action_Cheer);
	}

	void IdleCheerUpdate()
	{
		if(!mAnimation.isPlaying)
		{
			mNewIdleState = IdleStates.Idle_Idle;
		}
	}
	#endregion

	#region  Building

	//------------------------------Building
	void BuildingInit()
	{
		// Prepare decides mCanBuiding and queues Build_WalkTo. Building falls back to Idle on the
		// next frame when Prepare rejected the entity.
		Prepare();
	}
	
	void Building()
	{
		if(mCanBuiding)
		{
			if(mNewBuildState != mBuildState)
			{
				switch(mNewBuildState)
				{
				case BuildStates.Build_WalkTo:
					WalkToInit();
					break;
					
				case BuildStates.Build_Idle:
					WorkIdleInit();
					break;
					
				case BuildStates.Build_Around:
					AroundWalkInit();
					break;
					
				case BuildStates.Build_Working:
					WorkingInit();
					break;
					
				case BuildStates.Build_Rest:
					WorkingRestInit();
					break;
				}
				
				mBuildState = mNewBuildState;
			}
			
			switch(mBuildState)
			{
			case BuildStates.Build_WalkTo:
				WalkToUpdate();
				break;
				
			case BuildStates.Build_Idle:
				WorkIdleUpdate();
				break;
				
			case BuildStates.Build_Around:
				AroundWalkUpdate();
				break;
				
			case BuildStates.Build_Working:
				WorkingUpdate();
				break;
				
			case BuildStates.Build_Rest:
				WorkingRestUpdate();
				break;
			}
		}
		else
		{
			mNewHeroState = States.State_Idle;
		}
	}
	#endregion

	#region  BuildComplete

	//-----------------------Complete
	void BuildCompleteinit()
	{
		// When the chunk is not complete no sub-state is queued; BuildComplete then resets the
		// hero on its first Update.
		if(ChunkEntitiesComplete)
		{
			mInHome = false;

			PlayAnimation(Action_Cheer);
			mNewCompleteState = CompleteStates.Complete_Cheer;
		}
	}

	void BuildComplete()
	{
		if(!ChunkEntitiesComplete)
		{
			mBuildEntity = null;
			SetUseTool(BuildTools.Tools_None);

			gameObject.transform.position = mBornPos.position;

			mNewHeroState = States.State_Idle;

			return;
		}
		else
		{
			if(mNewCompleteState != mCompleteState)
			{
				switch(mNewCompleteState)
				{
				case CompleteStates.Complete_Cheer:
					CompleteCheerInit();
					break;
					
				case CompleteStates.Complete_WalkBack:
					WalkBackInit();
					break;
				}
				
				mCompleteState = mNewCompleteState;
			}
			
			switch(mCompleteState)
			{
			case CompleteStates.Complete_Cheer:
				CompleteCheerUpdate();
				break;
				
			case CompleteStates.Complete_WalkBack:
				WalkBackUpdate();
				break;
			}
		}
	}

	void CompleteCheerInit()
	{
		// mBuildState is Build_None when the hero was not building, for example when it was reset
		// by an earlier completion. In that case no cheer is replayed here.
		if(mBuildState != BuildStates.Build_None)
		{
			PlayAnimation(Action_Cheer);
		}
	}

	void CompleteCheerUpdate()
	{
		if(mBuildState != BuildStates.Build_None)
		{
			if(!mAnimation.isPlaying)
			{
				mBuildEntity = null;
				
				SetUseTool(BuildTools.Tools_None);
				
				mNewCompleteState = CompleteStates.Complete_WalkBack;
				// Resetting mBuildState to Build_None makes the next Building run see a change to
				// Build_WalkTo again, so WalkToInit reruns. This only happens once the cheer clip
				// ends.
				mBuildState = BuildStates.Build_None;
				//只有在動畫跑完的時候才能夠重新進build
			}
		}
		else
		{
			mBuildEntity = null;
			
			SetUseTool(BuildTools.Tools_None);
			
			mNewCompleteState = CompleteStates.Complete_WalkBack;
			mBuildState = BuildStates.Build_None;
		}
	}

	void WalkBackInit()
	{
		Vector3 startpos = gameObject.transform.position;
		// Walks back to the last homeOut point, which is where WalkToInit's outgoing path began.
		Vector3 destpos = homeOut[homeOut.Length - 1].position;

		Vector3[] path = WalkableAreaController.Instance.SearchPath(startpos, destpos);
		
		if(path == null)
		{
			LtLog.Error("WalkBackPath Error---" + startpos.ToString() + "->" + destpos.ToString());
			// If no path is found, the hero teleports home instead of walking.
			gameObject.transform.position = mBornPos.position;

			mNewHeroState = States.State_Idle;
			
			return;
		}

		mWalkMoveController.InitWay(gameObject, path, test_Move, test_R);
		// The reversed list makes the home route run from the last homeOut entry back to the
		// first.
		mHomeMoveController.InitWay(gameObject, homeOut, test_Move, test_R, true);

		PlayAnimation(Action_Walk);
	}

	void WalkBackUpdate()
	{
		// Because && short-circuits, the home controller only starts moving once the path
		// controller returns true, giving two walks in sequence.
		if(mWalkMoveController.MoveWithWayPoint() && mHomeMoveController.MoveWithWayPoint())
		{
			gameObject.transform.position = mBornPos.position;

			mNewHeroState = States.State_Idle;
			
			return;
		}
	}
	#endregion



	void Prepare()
	{
		SVObstruction obstruction = null;

		if(mBuildEntity != null)
		{
			// A build entity without SVObstruction cannot be built. mCanBuiding is cleared and
			// BuildingHeroController is told to refresh its display.
			obstruction = mBuildEntity.GetComponent<SVObstruction>();

			ParticleScriptControl control = gameObject.GetComponent<ParticleScriptControl>();
			if(obstruction != null)
			{
				// Assumes the entity also has MultiStageConstructionSite. The inner Building
				// object's name picks the tool: names containing Crop or Tree get the water can, a
				// 20 margin and particle index 1; all others get the hammer, a 10 margin and index
				// 0.
				MultiStageConstructionSite mc = mBuildEntity.GetComponent<MultiStageConstructionSite>();
				GameObject go = mc.Building;

				if(go.name.Contains("Crop") || 
				  go.name.Contains("Tree"))
				{
					SetUseTool(BuildTools.Tools_WaterCan);

					AroundDistance = CropAroundDistance;

					if(control != null)
					{
						control.setParticleSystem(1);
					}
				}
				else
				{
					SetUseTool(BuildTools.Tools_Hammer);
					AroundDistance = BuildAroundDistance;

					if(control != null)
					{
						control.setParticleSystem(0);
					}
				}
			

				mCanBuiding = true;
			}
			else
			{
				mCanBuiding = false;
				BuildingHeroController.Instance.setDisplayUpdate();
			}
		}
		else
		{
			mCanBuiding = false;
		}

		if(mCanBuiding)
		{
			mAroudPoint.Clear();

			BuildingBox box = mBuildEntity.GetComponent<BuildingBox>();
			float width = 0;
			float hight = 0;
			Vector3 center;

			if(box != null)
			{
				width = box.BoxSize.x;
				hight = box.BoxSize.y;
				center = mBuildEntity.transform.position + box.center;
			}
			else
			{
				// Without a BuildingBox, the footprint comes from obstruction tile counts times
				// tile size and is centred on the entity position.
				width = obstruction.sizeX * SVObstructionManager.tileSize; 
				hight = obstruction.sizeZ * SVObstructionManager.tileSize;
				center = mBuildEntity.transform.position;
			}

			// The points lie on the y = 0 plane regardless of the entity height.
			center.y = 0;
			
			float y = center.y;
			
			float left = center.x - width * 0.5f;
			float right = center.x + width * 0.5f;
			
			float up = center.z - hight * 0.5f;
			float donw = center.z + hight * 0.5f;


			// Example: centre (0,0,0), width 20, height 10, margin 10 gives left -10, right 10, up
			// -5, donw 5. The points are (-20,0,-15), (-10,0,-15), (20,0,-15), (20,0,10),
			// (20,0,15), (10,0,15), (-20,0,15), (-20,0,-10).
			float [,] point = new float[,]{{left - AroundDistance, y, up - AroundDistance},
				{center.x - AroundDistance, y, up - AroundDistance},
				{right + AroundDistance, y, up - AroundDistance},
				{right + AroundDistance, y, center.z + AroundDistance},
				{right + AroundDistance, y, donw + AroundDistance},
				{center.x + AroundDistance, y, donw + AroundDistance},
				{left - AroundDistance, y, donw + AroundDistance},
				{left - AroundDistance, y, center.z - AroundDistance}};

	
			for(int i=0; i<point.GetLength(0); ++i)
			{
				Vector3 vec = new Vector3();
				vec.x = point[i, 0];
				vec.y = point[i, 1];
				vec.z = point[i, 2];

				mAroudPoint.Add(vec);
			}

			// The hero starts at a random one of the eight points, and that point becomes the walk
			// target.
			mAroudPosIndex = UnityEngine.Random.Range(0, mAroudPoint.Count);

			mDestPos = mAroudPoint[mAroudPosIndex];

			mNewBuildState = BuildStates.Build_WalkTo;
		}
	}

	void WalkToInit()
	{
		if(!ChunkEntitiesComplete)
		{
			gameObject.transform.position = mDestPos;
		}
		else
		{
			Vector3 startpos = gameObject.transform.position;

			// Leaving home happens in two legs. The homeOut route is walked first, so the path
			// search starts from its last point rather than from the current position.
			if(mInHome)
			{
				mHomeMoveController.InitWay(gameObject, homeOut, test_Move, test_R);

				startpos = homeOut[homeOut.Length - 1].position;
			}
			
			Vector3 destpos = mDestPos;

			Vector3[] path = WalkableAreaController.Instance.SearchPath(startpos, destpos);
			
			if(path == null)
			{
				LtLog.Error("WalkToInit Error---" + startpos.ToString() + "->" + destpos.ToString());
	
				// If no path is found, the hero teleports to the site point and starts working
				// there.
				gameObject.transform.position = mDestPos;
			
				mNewBuildState = BuildStates.Build_Idle;

				return;
			}
			
			mWalkMoveController.InitWay(gameObject, path, test_Move, test_R);
			
			PlayAnimation(Action_Walk);
		}
	}
	
	void WalkToUpdate()
	{
		if(!ChunkEntitiesComplete)
		{
			mNewBuildState = BuildStates.Build_Idle;
		}
		else 
		{
			if(mInHome)
			{
				// mInHome flips to false only after the home route completes; the searched path is
				// then walked on later frames.
				bool complete = mHomeMoveController.MoveWithWayPoint();

				if(complete)
				{
					mInHome = false;
				}
			}
			else
			{
				bool bComplete = mWalkMoveController.MoveWithWayPoint();

				if(bComplete)
				{
					mNewBuildState = BuildStates.Build_Idle;
				}
			}
		}
	}

	void WorkIdleInit()
	{

	}
	
	void WorkIdleUpdate()
	{
		// Rolls once on entry: 70% work in place, 30% circle to another point first. Working and
		// resting both return here, so each cycle rerolls.
		int rdm = UnityEngine.Random.Range(0, 100);
		if(rdm < 70)
		{
			mNewBuildState = BuildStates.Build_Working;
		}
		else
		{
			mNewBuildState = BuildStates.Build_Around;
		}
	}

	void AroundWalkInit()
	{
		mAroudDestIndex = UnityEngine.Random.Range(0, mAroudPoint.Count);

		if(mAroudDestIndex != mAroudPosIndex)
		{
			// Compares a wrapped step count with a direct one to pick the step direction. Example
			// with 8 points, at 6 heading to 1: fullturndir 1+8-6 = 3, turndir -5, so the
			// direction is +1 and the hero goes 6→7→0→1.
			int fullturndir = (mAroudDestIndex + mAroudPoint.Count) - mAroudPosIndex;
			int turndir = mAroudDestIndex - mAroudPosIndex;
			
			int fullabsdir = Math.Abs(fullturndir);
			int absdir = Math.Abs(turndir);
			
			//判断最近的路线
			if(fullabsdir <= absdir)
			{
				mAroudDir = System.Math.Sign(fullturndir);
			}
			else
			{
				mAroudDir = System.Math.Sign(turndir);
			}
		}


		PlayAnimation(Action_Walk);
	}

	void AroundWalkUpdate()
	{
		if(mAroudDestIndex != mAroudPosIndex)
		{
			// Moves one neighbour at a time and wraps past either end of the ring.
			int index = mAroudPosIndex + mAroudDir;
			
			if(index < 0)
			{
				index = mAroudPoint.Count - 1;
			}
			
			if(index >= mAroudPoint.Count)
			{
				index = 0;
			}
			
			Vector3 destpos = mAroudPoint[index];
			
			Vector3 dir = destpos - gameObject.transform.position;
			
			Quaternion newrotation = Quaternion.LookRotation(dir);
			gameObject.transform.rotation = Quaternion.Lerp(gameObject.transform.rotation,
			                                                newrotation,
			                                                Transform_RotateSpeed * Time.deltaTime);
			
			gameObject.transform.position = Vector3.Lerp(gameObject.transform.position,
			                                             destpos,
			                                             Transform_MoveSpeed * Time.deltaTime);
			
			float distantce = Vector3.Distance(destpos, gameObject.transform.position);
			// A neighbour counts as reached within 10 units. The hero then snaps onto it, and the
			// next frame aims at the following point until the destination index is reached.
			if(distantce < BuildAroundDistance)
			{
				mAroudPosIndex = index;
				gameObject.transform.position = destpos;
			}
		}
		else
		{
			mNewBuildState = BuildStates.Build_Working;
		}
	}

	void WorkingInit()
	{
		// Picks one of two clips 50/50. Any tool other than the hammer uses the watering clips.
		int rdmi = UnityEngine.Random.Range(0, 100);
		if(rdmi < 50)
		{
			if(mTool == BuildTools.Tools_Hammer)
			{
				PlayAnimation(Action_Build1);
			}
			else
			{
				PlayAnimation(Action_Water_1);
			}
		}
		else
		{
			if(mTool == BuildTools.Tools_Hammer)
			{
				PlayAnimation(Action_Build2);
			}
			else
			{
				PlayAnimation(Action_Water_2);
			}
		}

		Vector3 dir = mBuildEntity.transform.position - gameObject.transform.position;
		
		// Faces the entity's pivot; WorkingUpdate turns toward it gradually.
		mDestRotation = Quaternion.LookRotation(dir);
	}
	
	void WorkingUpdate()
	{
		gameObject.transform.rotation = Quaternion.Lerp(gameObject.transform.rotation,
		                                                mDestRotation,
		                                                Transform_RotateSpeed * Time.deltaTime);
		
		if(!mAnimation.isPlaying)
		{
			// After each clip, 80% goes back to Build_Idle (which rerolls immediately) and 20%
			// plays a rest clip first.
			int rdm = UnityEngine.Random.Range(0, 100);
			if(rdm < 80)
			{
				mNewBuildState = BuildStates.Build_Idle;
			}
			else
			{
				mNewBuildState = BuildStates.Build_Rest;
			}
		}
	}
	
	void WorkingRestInit()
	{
		if(mTool == BuildTools.Tools_Hammer)
		{
			PlayAnimation(Action_BulidRest);
		}
		else
		{
			PlayAnimation(Action_Water_Rest_1);
		}
	}
	
	void WorkingRestUpdate()
	{
		if(!mAnimation.isPlaying)
		{
			mNewBuildState = BuildStates.Build_Idle;
		}
	}
	
	/// <summary>
	/// Every clip change in this class goes through here. Completion checks elsewhere rely on
	/// mAnimation.isPlaying turning false when a clip ends.
	/// </summary>
	void PlayAnimation(string clipname)
	{
		if(mAnimation.isPlaying && !mAnimation.IsPlaying(clipname))
		{
			mAnimation.Play(clipname);
		}
		else
		{
			mAnimation.Play(clipname);
		}
	}

	void SetUseTool(BuildTools tool)
	{
		// Only the object for the chosen tool stays active, and Tools_None hides both.
		if(tool == BuildTools.Tools_Hammer)
		{
			mHammer.SetActive(true);
			mWaterCan.SetActive(false);
		}
		else if(tool == BuildTools.Tools_WaterCan)
		{
			mHammer.SetActive(false);
			mWaterCan.SetActive(true);
		}
		else
		{
			mHammer.SetActive(false);
			mWaterCan.SetActive(false);
		}

		mTool = tool;

		// Also tells the entity's TimeConstructionStage whether this is reclaim or construction
		// work. This assumes that component exists whenever a tool is set with an entity present.
		if(mBuildEntity != null)
		{
			if(mTool == BuildTools.Tools_WaterCan)
			{
				mBuildEntity.GetComponent<TimeConstructionStage>().buildingType = TimeConstructionStage.BuildingType.Reclaim;
			}

			if(mTool == BuildTools.Tools_Hammer)
			{
				mBuildEntity.GetComponent<TimeConstructionStage>().buildingType = TimeConstructionStage.BuildingType.Construction;
			}
		}
	}

	public void setRenderVisible(bool visible)
	{
		render.enabled = visible;
		mGhost.GetComponent<Renderer>().enabled = visible;

		// With no tool selected, the tool renderers are left as they are.
		if(mTool == BuildTools.Tools_Hammer)
		{
			mHammer.GetComponent<Renderer>().enabled = visible;
		}
		else if(mTool == BuildTools.Tools_WaterCan)
		{
			mWaterCan.GetComponent<Renderer>().enabled = visible;
		}
	}

	//螺旋曲线
	public float mUseTime;

	public Vector3 mSpiralSPos;
	public Vector3 mSpiralEPos;

	public float mTotalTime;

	public float mV;
	public float mAngleV;
	public float mZv;
	
	/// <summary>
	/// Sets up rates for a timed spiral. mV is the radius growth per second, mAngleV the angle in
	/// radians per second, and mZv the height rate. mZv is chosen so the height peaks at zHeight
	/// minus the Z difference at half time. Example: start z 0, dest z 4, zHeight 10, time 2 gives
	/// mZv = (10-4)*2/2 = 6.
	/// </summary>
	public void initSpiral(Vector3 start, Vector3 dest, float zHeight, float totaltime, float totalangle)
	{
		mUseTime = 0;

		mSpiralSPos = start;
		mSpiralEPos = dest;
			
		mTotalTime = totaltime;

		mV = Vector3.Distance(start, dest) / totaltime;
		mAngleV = totalangle / totaltime;

		mZv = (zHeight - (dest.z - start.z)) * 2 / totaltime;
	}
	
	
	
	public bool LerpSpiral(float dt, out Vector3 pos)
	{
		if(mUseTime < mTotalTime)
		{
			// The radius and angle grow linearly with elapsed time, so the path winds outward in
			// the XZ plane around the start point.
			float curruse = mV * mUseTime;
			
			float currangle = mAngleV * mUseTime;
			
			float posx = (float)(mSpiralSPos.x + curruse * System.Math.Cos(currangle));
			float posz = (float)(mSpiralSPos.z + curruse * System.Math.Sin(currangle));
			
			float posy = mSpiralSPos.y;

			// Height rises linearly until half the time and then falls symmetrically, returning to
			// the start height at the end. With the example above, the peak offset at t = 1 is 6.
			if(mUseTime <= mTotalTime/2)
			{
				posy += mZv * mUseTime;
			}
			else
			{
				posy += mZv * (mTotalTime-mUseTime);
			}
				
			pos.x = posx;
			pos.z = posz;
			pos.y = posy;
			
			// Time advances after sampling, so the first call returns the start point and the call
			// after time runs out returns the exact end point with true.
			mUseTime += dt;
			
			return false;
		}

		pos = mSpiralEPos;
		return true;
	}
}

/// <summary>
/// Moves one GameObject along a list of points at constant speed, turning toward each in turn.
/// InitWay must be called before MoveWithWayPoint is polled each frame.
/// </summary>
public class MoveController
{
	public float speedM = 0;
	public float speedR = 0;
	
	public GameObject controlobj;
	public Vector3[] movepos = null;
	
	private bool isOver = false;
	private int wayIndex = 0;
	private Vector3 startpos;
	
	public void InitWay(GameObject go, Transform[] transfranlist, float speedm, float speedr, bool reverse = false)
	{
		List<Vector3> poslist = new List<Vector3>();
		
		// With reverse set, the Transforms are read last to first, so the same route can be walked
		// back.
		if(!reverse)
		{
			for(int i=0; i<transfranlist.Length; ++i)
			{
				Transform trans = transfranlist[i];
				poslist.Add(trans.position);
			}
		}
		else
		{
			for(int i=transfranlist.Length-1; i>=0; --i)
			{
				Transform trans = transfranlist[i];
				poslist.Add(trans.position);
			}
		}
		
		movepos = poslist.ToArray();
		
		controlobj = go;
		
		speedM = speedm;
		speedR = speedr;
		
		startpos = controlobj.transform.position;
		
		wayIndex = 0;
		isOver = false;
	}
	
	public void InitWay(GameObject go, Vector3[] poslist, float speedm, float speedr)
	{
		// Searched paths are thinned and reversed by dealWithPoint before walking.
		movepos = dealWithPoint(poslist);
		
		controlobj = go;
		
		speedM = speedm;
		speedR = speedr;
		
		startpos = controlobj.transform.position;
		
		wayIndex = 0;
		isOver = false;
	}
	
	public bool MoveWithWayPoint()
	{
		// An uninitialised, finished or empty route reports done, so callers polling it never wait
		// forever.
		if(!isOver &&
		   controlobj != null &&
		   movepos != null &&
		   movepos.Length > 0)
		{
			Vector3 destpos = movepos[wayIndex];
			
			Vector3 dir = destpos - controlobj.transform.position;
			
			Vector3 newpos = dir.normalized * speedM;
			
			Quaternion newrotation = Quaternion.LookRotation(dir);
			
			// Moves speedM units per second toward the current point. For example, 2 at 60 fps is
			// about 0.033 units per frame, while rotation eases via Lerp.
			controlobj.transform.Translate(newpos * Time.deltaTime, Space.World);
			controlobj.transform.rotation = Quaternion.Lerp(controlobj.transform.rotation,
			                                                newrotation,
			                                                speedR * Time.deltaTime);
			
			//计算有没有跑超过缓存区域
			float distance = Vector3.Distance(controlobj.transform.position, destpos);

			// A waypoint counts as reached within 10 units. Only the final point is snapped to
			// exactly.
			if(distance < 10.0f)
			{
				wayIndex ++;
				
				if(wayIndex >= movepos.Length)
				{
					isOver = true;
					
					controlobj.transform.position = destpos;
					
					return true;
				}
				
				startpos = controlobj.transform.position;
			}
			
			return false;
		}
		
		return true;
	}
	
	public Vector3[] dealWithPoint(Vector3[] pointlist)
	{
		// Lists with zero or one point are returned unchanged, without reversal.
		if(pointlist.Length > 1)
		{
			List<Vector3> mapPointlist = new List<Vector3>();
			mapPointlist.Add(pointlist[0]);
			
			if(pointlist.Length > 2)
			{
				for(int i=0; i<pointlist.Length - 2; ++i)
				{
					Vector3 vec1 = pointlist[i];
					Vector3 vec2 = pointlist[i+1];
					Vector3 vec3 = pointlist[i+2];
					
					// Drops an interior point when the step into it equals the step out of it,
					// using Unity's approximate vector equality. Example: (0,0,0), (1,0,0),
					// (2,0,0), (2,0,1) loses (1,0,0) and keeps the turn at (2,0,0).
					if(vec2 - vec1 != vec3 - vec2)
					{
						mapPointlist.Add(vec2);
					}
				}
			}
			
			mapPointlist.Add(pointlist[pointlist.Length - 1]);
			
			// Reversed, so movement starts at the input's last point. The example above becomes
			// (2,0,1), (2,0,0), (0,0,0).
			mapPointlist.Reverse();
			
			return mapPointlist.ToArray();
		}

		return pointlist;
	}
	
	public bool isWayMoveOver()
	{
		return isOver;
	}
}
