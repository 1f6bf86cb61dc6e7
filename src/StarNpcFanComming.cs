/*
 * Moves a star's fan to a starting point at the edge of the view, walks it back to where it stood,
 * then hands it to StarNpcFanWait. Enter saves the fan's local position as targetPos. It then
 * works in HUD-camera viewport space: it tests which side of the welcome-to-Door line the fan is
 * on and finds where the line through target points pos0 and pos3 meets the viewport edges. It
 * places the fan at a chosen edge point, or at its own screen point, and shifts it 20 to 199 units
 * along that line. Process then moves the fan toward targetPos at up to MaxSpeed, exiting on
 * arrival or when isStarNpcInMarket is set.
 */
using UnityEngine;

public class StarNpcFanComming : IBuyerState
{
	public bool canStateChange
	{
		get;
		set;
	}

	private MarketStarNpcFans fan;

	public string _npcWalkAnim;

	/// <summary>
	/// Chosen on first use from the fan's clips: Run if it exists, else Walk. The choice is then
	/// cached.
	/// </summary>
	public string npcWalkAnim
	{
		get
		{
			if (string.IsNullOrEmpty(_npcWalkAnim))
			{
				if (fan.Anim.GetClip("Run") != null)
				{
					_npcWalkAnim = "Run";
				}
				else
				{
					_npcWalkAnim = "Walk";
				}
			}
			return _npcWalkAnim;
		}
	}

	public string npcIdleAnim = "idle_char";

	private float MaxSpeed = 250f;

	private Vector3 targetPos;

	private bool isIdle;

	private bool isMove;

	private bool waitMove;

	public BuyState state
	{
		get
		{
			return BuyState.Null;
		}
	}

	public bool StateChange(ICharacter buyer, float stateLast)
	{
		return this.canStateChange;
	}

	public void Enter(ICharacter buyer)
	{
		Camera cam = SVUIManager.Instance.HudCamera;
		fan = (MarketStarNpcFans)buyer;
		fan.Anim.CrossFade(npcWalkAnim);
		fan.Anim[npcWalkAnim].wrapMode = WrapMode.Loop;
		fan.Anim[npcWalkAnim].speed = fan.animSpeed;

		// The destination is the fan's current spot. The fan is moved away below and walks back
		// here.
		targetPos = fan.transform.localPosition;

		Vector3 playerScreenPos = cam.WorldToViewportPoint(fan.transform.position);

		Vector3 p1 = GameObject.Find("welcome").transform.localPosition;
		Vector3 p2 = GameObject.Find("Door").transform.localPosition;
		Vector3 cDir = (p1 - p2);
		cDir.z = 0;
		// The welcome-to-Door direction, flattened to z 0 and turned 90 degrees about z, gives the
		// line's normal. The sign of the fan's offset from Door along that normal sets dir: +1 if
		// positive, -1 otherwise, including exactly on the line.
		Vector3 cNormalDir = Quaternion.Euler(Vector3.back * 90) * cDir;
		Vector3 nPlayer = targetPos - p2;
		nPlayer.z = 0;
		float dot = Vector3.Dot(nPlayer, cNormalDir);
		int dir = 1;
		if (dot > 0)
		{
			dir = 1;
		}
		else
		{
			dir = -1;
		}

		Transform p1click = MarketPathMgr.Instance.targetPoints.Find(p => p.gameObject.name == "pos0").transform;
		Transform p2click = MarketPathMgr.Instance.targetPoints.Find(p => p.gameObject.name == "pos3").transform;
		Vector3 p1click2d = cam.WorldToViewportPoint(p1click.position);
		Vector3 p2click2d = cam.WorldToViewportPoint(p2click.position);
		// These are the x values where the pos0-to-pos3 line meets viewport y=1 and y=0. For
		// example, with points (0.2,0.8) and (0.6,0.4) they are 0 and 1. If the top value is past
		// the right edge or the bottom value past the left edge, the fan keeps its own screen
		// point.
		float p1Interection = getPointByY(1, p1click2d, p2click2d);
		float p2Interection = getPointByY(0, p1click2d, p2click2d);
		Vector3 newPos = Vector3.zero;
		Vector3 rectDir = p2click2d - p1click2d;
		Vector3 moveDir = (p2click.localPosition - p1click.localPosition).normalized;
		Vector3 faninSc = playerScreenPos;
		if (p1Interection > 1 || p2Interection < 0)
		{
			newPos = faninSc;
		}
		else
		{
			Vector3 point1 = new Vector3(p1Interection, 1, 0);
			Vector3 point2 = new Vector3(0, getPointByX(0, p1click2d, p2click2d), 0);
			// On each side, of the two edge crossings, the one nearer the viewport centre is
			// chosen.
			Vector3 left_goodpoint = Vector3.Distance(Vector3.one * 0.5f, point1) < Vector3.Distance(Vector3.one * 0.5f, point2) ? point1 : point2;
			Vector3 point3 = new Vector3(getPointByY(0, p1click2d, p2click2d), 0, 0);
			Vector3 point4 = new Vector3(1, getPointByX(1, p1click2d, p2click2d), 0);
			Vector3 right_goodpoint = Vector3.Distance(Vector3.one * 0.5f, point3) < Vector3.Distance(Vector3.one * 0.5f, point4) ? point3 : point4;
			if (dir > 0)
			{
				// The edge point is used only if it lies ahead of the fan along the pos0-to-pos3
				// screen direction (dir > 0) or behind it (dir < 0). Otherwise the fan's own point
				// is kept.
				newPos = Vector3.Dot(right_goodpoint - faninSc, rectDir) > 0 ? right_goodpoint : faninSc;
			}
			else
			{
				newPos = Vector3.Dot(faninSc - left_goodpoint, rectDir) > 0 ? left_goodpoint : faninSc;
			}
		}
		Vector3 fanFinalPos = fan.transform.parent.InverseTransformPoint(cam.ViewportToWorldPoint(newPos));
		fanFinalPos.z = 0;
		// The integer Random.Range adds 20 to 199 local units along the pos0-to-pos3 direction,
		// signed by dir.
		fan.transform.localPosition = fanFinalPos + moveDir * dir * UnityEngine.Random.Range(20, 200);
	}

	/// <summary>
	/// Returns the x of the line through p1 and p2 at height y. For example, p1 (0,0), p2 (2,1) and
	/// y 0.5 give 1.
	/// </summary>
	private static float getPointByY(float y, Vector3 p1, Vector3 p2)
	{
		return (y - p1.y) / (p2.y - p1.y) * (p2.x - p1.x) + p1.x;
	}

	private static float getPointByX(float x, Vector3 p1, Vector3 p2)
	{
		return (x - p1.x) / (p2.x - p1.x) * (p2.y - p1.y) + p1.y;
	}

	public void Process(ICharacter buyer)
	{
		Move();
		if (MarketStarNpcManager.isStarNpcInMarket)
		{
			Exit(fan);
		}
	}

	public void Exit(ICharacter buyer)
	{
		fan.cur_State = new StarNpcFanWait();
		fan.cur_State.Enter(fan);
	}

	public void Move()
	{
		var nextLocalPos = fan.transform.localPosition;
		var moveDelta = targetPos - nextLocalPos;
        // Arrival threshold is 1 unit.
        if (moveDelta.magnitude > 1f)        //还在路上
		{
			GoAhead();
			if (!waitMove)
			{
				// The step is capped at the remaining distance, so the fan never overshoots. If
				// fixedDeltaTime is 0.02, the cap is 5 units per call at MaxSpeed 250.
				moveDelta = moveDelta.normalized * Mathf.Min(moveDelta.magnitude, Time.fixedDeltaTime * MaxSpeed);
				fan.transform.localPosition += moveDelta;
				fan.ComputeRotationWithMoveDelta(moveDelta);
			}
		}
		else     //进入明星身边
		{
			Idle();
		}
	}

	private void Idle()
	{
		if (!isIdle)
		{
			isMove = false;
			isIdle = true;

			fan.Anim.CrossFade(npcIdleAnim);                           //idle anim
			fan.Anim[npcIdleAnim].wrapMode = WrapMode.Loop;
			// Only gender 0 fans get their animation speed set.
			if (fan.gender == 0)
			{
				fan.Anim[npcIdleAnim].speed = fan.animSpeed;
			}

			// Copies the star's avatar facing and adds a random yaw of up to 15 degrees either
			// way.
			fan.AvatarParent.localRotation = Quaternion.Euler(fan.curStar.AvatarParent.localRotation.eulerAngles + Vector3.up * Random.Range(-15f, 15f));
			// Arriving hands over to StarNpcFanWait at once.
			Exit(fan);
		}
	}

	public virtual void GoAhead()
	{
		if (!isMove)
		{
			isIdle = false;
			isMove = true;

			// waitMove stays true only if fan is null, which stops Move from stepping.
			waitMove = true;
			if (fan != null)
			{
				waitMove = false;
				fan.Anim.CrossFade(npcWalkAnim);                              //walk anim
				fan.Anim[npcWalkAnim].wrapMode = WrapMode.Loop;
				if (fan.gender == 0)
				{
					fan.Anim[npcWalkAnim].speed = fan.animSpeed;
				}
			}
		}
	}
}
