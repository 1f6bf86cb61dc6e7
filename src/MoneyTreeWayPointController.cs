/*
 * Walks a character along waypoints for a steal sequence. StartObjectPathing places it at the
 * first waypoint and starts StartPathing. StartPathing picks a looping animation and moves point
 * by point through MoveGameObjectToPoint. It then waits for the animation, switches to idle and
 * runs the callback once. StopObjectPathing halts the coroutines and snaps the character to the
 * last waypoint.
 */
using UnityEngine;
using System.Collections;

public class MoneyTreeWayPointController : MonoBehaviour 
{
public GameObject[] WayPoints;

private bool WayIn;
private bool StealSuccess;
private GameObject HeroObject; 

private Animation CharacterAnimation;  
private System.Action CallBack;

public void StartObjectPathing(GameObject go, bool StealSuccess, bool WayIn, System.Action callback = null)
{
	HeroObject = go;
	this.StealSuccess = StealSuccess;
	this.WayIn = WayIn;
	CharacterAnimation = HeroObject.GetComponent<Animation>(); ;        
	CallBack = callback;

    if (HeroObject != null)
    {      
        // Starting at WayPoints[0] makes the first segment zero length, so its TotalTime is 0 and
        // its loop is skipped.
        HeroObject.transform.position = WayPoints[0].transform.position;   
    }
	// Started by name, so StopObjectPathing can stop it by name.
	StartCoroutine("StartPathing");
}

public void StopObjectPathing()
{
	StopCoroutine("StartPathing");
	StopCoroutine("MoveGameObjectToPoint");     
    StopCoroutine("WaitForAnimation");    

	if (HeroObject != null)
	{
        HeroObject.transform.position = WayPoints[WayPoints.Length-1].transform.position;  
	}
}

private IEnumerator StartPathing()
{    
    string animationName;
	if (WayIn) {
		animationName = "run_01";
	} else if (StealSuccess) {
		animationName = "success";
	} else {
		animationName = "failed";
	}

	CharacterAnimation.CrossFade(animationName);
	CharacterAnimation.wrapMode = WrapMode.Loop;

	for (int i = 0; i < WayPoints.Length; i++)
	{
			yield return StartCoroutine("MoveGameObjectToPoint", i);
	}
	// At the end the character faces a fixed yaw of 220.
	HeroObject.transform.rotation = Quaternion.Euler(0, 220, 0);
        
    yield return StartCoroutine("WaitForAnimation", CharacterAnimation);
	CharacterAnimation.CrossFade("idle_01");
	CharacterAnimation.wrapMode = WrapMode.Loop;

        if (CallBack != null) {
            CallBack();
            // Cleared after use, so the callback runs once.
            CallBack = null;
        }
}

private IEnumerator MoveGameObjectToPoint(int index)
{
	float Elapsed = 0;
	bool Stop = false;
	
	Vector3 StartPoint = HeroObject.transform.position;
	Vector3 RunToPoint = WayPoints[index].transform.position;
		
	bool Final = (index == WayPoints.Length-1);
	// Speed is 150 units per second on the way in and 250 on the way out. Example: 300 units on
	// the way in take 2 s.
	float step = WayIn ? 150f : 250f;
	float TotalTime = Vector3.Distance(StartPoint, RunToPoint) / step;                                  

	Vector3 vectorToTarget = RunToPoint - HeroObject.transform.position;
	Vector3 direction = vectorToTarget.normalized;
	Quaternion lookRotation = Quaternion.LookRotation(direction);
	
    HeroObject.transform.rotation = lookRotation;

		// 纯移动
		while (Elapsed < TotalTime)
		{
            Vector3 playerFuturePos = StartPoint;
            // A zero-length segment keeps the start point.
            if (Vector3.Distance(StartPoint, RunToPoint) != 0) {
                playerFuturePos = Vector3.Lerp(StartPoint, RunToPoint, (Elapsed / TotalTime));      
            }
            if (HeroObject != null) {
                HeroObject.transform.position = playerFuturePos;
            }
			
			Elapsed += Time.deltaTime;
            string animationName;
            if (WayIn)
            {
                   animationName = "work";
            }
            else if (StealSuccess)
            {                                                 
                   animationName = "run_01";
            }
            else
            {
                 animationName = "run_01";
            }

			// 最后一步非播放动作
			if (Final && !Stop && Elapsed > TotalTime - CharacterAnimation[animationName].length + 0.7f)
			{
				// On the last segment the clip starts so that it ends 0.7 s after arrival.
				// Example: TotalTime 2 and a 1.5 s clip trigger after 1.2 s. ClampForever holds
				// the last frame.
				Stop = true;
				CharacterAnimation.CrossFade(animationName);
        		CharacterAnimation.wrapMode = WrapMode.ClampForever;
			}
			yield return null;
		}
}
    IEnumerator WaitForAnimation (Animation animation) {
        // Waits until the animation stops or every enabled state has reached its length.
        while (animation.isPlaying && !AllStatesDone(animation))
            yield return null;
    }

    private bool AllStatesDone(Animation animation) {
        foreach (AnimationState state in animation) {
            if (state.enabled && state.time < state.length)
                return false;
        }
        return true;
    }
}
