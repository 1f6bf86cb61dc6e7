/*
 * Plays a character that walks along an inbound path and then an outbound one. HeroStart spawns
 * the character as a child and saves the two callbacks and the success flag, but only when no
 * character exists yet. The first callback fires when the inbound path finishes. The outbound path
 * then starts, and at its end the second callback gets false and the character is destroyed.
 * HeroStop removes the character at any point.
 */
using UnityEngine;

public class MoneyTreeBehavior : MonoBehaviour {

    public static MoneyTreeBehavior Instance;

    GameObject HeroGameObject = null;

    System.Action CallBack = null; // 走到 头套贼中间 时的回调
    System.Action<bool> CallBack2 = null; // 恢复原位的回调
    bool StealSuccess = false; // 头套贼 是否偷窃成功? 模型不同

    public MoneyTreeWayPointController PathInController;
    public MoneyTreeWayPointController PathOutController;

	void Awake () {
        Instance = this;
	}
	
	void Start () {
	
	}
	
	void Update () {
	
	}

    /// <summary>
    /// Calls made while a character exists are ignored, including their callbacks.
    /// </summary>
    public void HeroStart(bool StealSuccess,System.Action callback, System.Action<bool> callback2)
    {
        if (HeroGameObject == null)
        {
            this.StealSuccess = StealSuccess;
            CallBack = callback;
            CallBack2 = callback2;

            HeroGameObject = Instantiate(SVAssetManager.Load<GameObject>("prefabs/characters/xiong_touzhai")) as GameObject;
            HeroGameObject.transform.parent = this.transform;

            RunIn();
        }
    }

    public void HeroStop()
    {
        if (HeroGameObject != null)
        {
            Destroy(HeroGameObject);
            HeroGameObject = null;
        }
    }

    public void RunIn()
    {
        if (HeroGameObject != null && PathInController != null)
        {
            PathInController.StartObjectPathing(HeroGameObject,StealSuccess, true, RunInComplete);
        }
    }

    public void RunInComplete()
    {
        // The callback is cleared after it runs, so it fires at most once per run.
        if (CallBack != null)
        {
            CallBack();
            CallBack = null;
        }
        // RunOut does nothing without an outbound controller, and then RunOutComplete never runs.
        RunOut();
    }

    public void RunOut()
    {
        if (HeroGameObject != null && PathOutController != null)
        {
            PathOutController.StartObjectPathing(HeroGameObject, StealSuccess, false, RunOutComplete);
        }
    }

    public void RunOutComplete()
    {
        if (CallBack2 != null)
        {
            CallBack2(false);
            CallBack2 = null;
        }
        // The field is not set to null here. Unity's == treats the object as null once the
        // destruction finishes, which lets HeroStart spawn again.
        Destroy(HeroGameObject);
    }    
}
