/*
 * Slides the drag-controlled background root so that a chosen object comes to its focus point,
 * using unscaled time. SpringToTarget moves linearly over a fixed time, can zoom the HUD camera as
 * it goes, and calls a callback at the end. LockTarget keeps easing toward the target with
 * SmoothDamp until FreeLockTarget or another call replaces it. Each new call clears the other
 * mode's target, and Update checks lock mode first.
 */
using UnityEngine;
using System;

/// <summary>
/// Image root control.
/// </summary>
[RequireComponent(typeof(MarketDragBg))]
public class MarketSpringBg : IgnoreTimeScale {
    /// <summary>
    /// Set in Awake, so the last MarketSpringBg to wake is the one other code reaches.
    /// </summary>
    public static MarketSpringBg instance;
	MarketDragBg dragBg;
	// where the root will stop 
	Transform lockTarget;
	[Space(50)]
	public Transform testTarget;
	bool needUpdate;
	Transform lerpTarget;
	Vector3 formPos ;
	/// <summary>
	/// Time elapsed in the current linear move. The move ends when this reaches totalT.
	/// </summary>
	float passTime = 0;
	// Make the image move to the target, how many s.
	float totalT = 0;

    Action Callback;


    bool changeCameraSize = false;
    float oldCameraSize = 2f;
    float targetCameraSize = 1.1f;

    public void Awake() {
        instance = this;
        dragBg = GetComponent<MarketDragBg>();
	}

    public Transform Root
    {
        get
        {
            return dragBg.target;
        }
    }
	
    public void SpringToTarget(Transform target, float time, Action callback = null, bool changeCameraSize = false, float oldCameraSize = 2f, float targetCameraSize = 1.1f)
	{
        lockTarget = null;
		lerpTarget = target;
	
		formPos = Root.localPosition;
		needUpdate = true;
		passTime = 0;
		totalT = time;
        Callback = callback;
        this.changeCameraSize = changeCameraSize;
        this.oldCameraSize = oldCameraSize;
        this.targetCameraSize = targetCameraSize;
	}
	
	public void LockTarget(Transform target, float time, Action callback = null)
	{
		needUpdate = true;
		lerpTarget = null;
		lockTarget = target;
        totalT = time;
        Callback = callback;
	}
	
	public void FreeLockTarget()
	{

		lerpTarget = null;
		lockTarget = null;
		needUpdate = false;
	}

	public void Update()
	{
        base.UpdateRealTimeDelta();

		if(needUpdate)
		{
			if(lockTarget != null)
			{
                // In lock mode totalT is the SmoothDamp smoothing time, and sdv carries the
                // velocity between frames. This mode never clears needUpdate itself.
                Root.localPosition = Vector3.SmoothDamp(Root.localPosition,getTarget(lockTarget),ref sdv,totalT);
				return;
			}
			
			if(lerpTarget != null)
			{
                passTime += base.realTimeDelta;
                // Vector3.Lerp and Mathf.Lerp clamp the fraction to 0–1. With totalT 0.5 and 0.25
                // s elapsed, the root is halfway and the camera size goes from 2 to 1.55.
                var percent = passTime / totalT;
                if (changeCameraSize)
                {
                    var _camera = SVUIManager.Instance.HudCamera;
                    _camera.orthographicSize = Mathf.Lerp(oldCameraSize, targetCameraSize, percent);
                    MarketDragBg.instance.ComputeBorder(_camera.orthographicSize, 1.1f, 2.8f);
                }
				Root.localPosition = Vector3.Lerp(
					formPos,getTarget(lerpTarget),percent);
				
				if(passTime >= totalT)
				{
					needUpdate = false;
                    if (Callback != null)
                    {
                        Callback();
                    }
				}
				
				return;
			}
			// Neither target is set, so updating stops.
			needUpdate = false;
		}
	}

    Vector3 sdv;

	// how offset get by transofrm
	Vector3 getTarget(Transform t)
	{
		// Uses the target's position in the root's local space, negated, as the root's new local
		// position. The root keeps its current z.
		Vector3 ve = - Root.InverseTransformPoint(t.position);
		ve.z = Root.transform.localPosition.z;
		return ve;
	}

	public void DoAction(string target,float seconds,bool lockTarget)
	{
		if(string.IsNullOrEmpty(target))
		{
			FreeLockTarget();
			return ;
		}

		GameObject go=null;
		//如果是「拱点击」，黄姐姐是不在场景中的
		if(target.Equals("Jiaoxue_Girl")&&MarketStarNpcBuyer.instance!=null)
		{
			go=MarketStarNpcBuyer.instance.gameObject;
		}else
		{
			go = GameObject.Find(target);
		}

		if(go!=null)
		{
			if(lockTarget)
			{
				LockTarget(go.transform,seconds);
			}else
			{
                SpringToTarget(go.transform, seconds, null, false, 2f, 1.1f);
			}
		}
	}

    public void DoAction(GameObject targetObj, float seconds, bool lockTarget,Action callback=null
                        ,bool changeCameraSize=false, float oldCameraSize=2f, float targetCameraSize=1.1f)
	{
		if(targetObj!=null)
		{
			if(lockTarget)
			{
				LockTarget(targetObj.transform,seconds, callback);
			}else
			{
				SpringToTarget(targetObj.transform, seconds, callback, changeCameraSize, oldCameraSize, targetCameraSize);
			}
		}
	}

}
