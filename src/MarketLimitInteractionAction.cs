/*
 * Limits the player to one tutorial interaction. Start finds the named object, shows a bouncing
 * arrow at it, and puts ForcedQuestFlowState into a forced phase with OnInteractDelegate as its
 * callback. The interaction itself completes the step through that callback. Update ends the step
 * early with ForceComplete if the target disappears or duration seconds pass. In visit mode Start
 * does nothing.
 */
using UnityEngine;
public class MarketLimitInteractionAction : SVProtoActionController
{
    public const string kInteractionTypeNone = "none";
    public const string kInteractionTypeAny = "any";
    
    public string gameObjectName;
    public string gestureType;
    public int duration;
    public float arrowUIOffsetY;
    public float arrowUIOffsetX;
    public string additionalInfo;
    public int arrowType;
    public int arrowDir;
    private bool _didAdjustBoxCollider = false;
    private float startTime = 0;
    private GameObject _itemobj = null;
    private AudioClip _clip;
    public MarketLimitInteractionAction(SVProtoAction data) : base(data) {
        gameObjectName = data.param1;
        gestureType = data.param2;
        // duration is in seconds, and 0 means there is no time limit (see Update).
        duration = GetInt(data.param3);
        if (data.param4.Contains(","))
        {
            string[] offset = data.param4.Split(',');
            arrowUIOffsetX = GetFloat(offset[0]);
            arrowUIOffsetY = GetFloat(offset[1]);
        }
        else
        {
            arrowUIOffsetY = GetFloat(data.param4);    
        }

        additionalInfo = data.param5;
        arrowType = GetInt(data.param6);
        // param5 also selects the arrow direction: "1", "2" or "3" map to that value and anything
        // else maps to 0. Because the same field holds "noDismiss", one step can't set both.
        arrowDir = 0;
        if (additionalInfo == "1")
        {
            arrowDir = 1;
        }
        if (additionalInfo == "2")
        {
            arrowDir = 2;
        }
        if (additionalInfo == "3")
        {
            arrowDir = 3;
        }
        // Sets a fixed y offset for the level-up button on screens taller than 720 px whose
        // height-to-width ratio is above 0.7. For example, 1024×768 gives 0.75.
        if (gameObjectName.Equals("Btn_Levelup_0") && Screen.height > 720 && (Screen.height*1.0f/Screen.width)>0.7)
        {
            arrowUIOffsetY = -0.32f;
        }
    }
    /// <summary>
    /// Only false has an effect, which is to hide the tutorial backdrop; true does nothing.
    /// </summary>
    private void AdjustBoxCollider(bool enabled)
    {  
       if (!enabled) {
          UIRoot.SetFtueBg(false); 
        }
    }
    public override void ForceComplete()
    {
        base.ForceComplete();
     // The arrow is removed only once _hasStarted is set.
     if (_hasStarted)
        {
            BouncyArrow.RemoveArrow();
        }
        AdjustBoxCollider(false);
        ForcedQuestFlowState.callback = null;
    }
    
    /// <summary>
    /// ForcedQuestFlowState calls this when the forced interaction happens. With additionalInfo
    /// "noDismiss" the arrow stays on screen after the step completes.
    /// </summary>
    public void OnInteractDelegate()
    {
        _isComplete = true;
        if (additionalInfo!="noDismiss") {
             BouncyArrow.RemoveArrow();
        }
        
        AdjustBoxCollider(false);
        if (MarketHud.Instance.marketArrow.activeSelf) {
            MarketHud.Instance.marketArrow.SetActive(false);
        }
    }
    public override void Start()
    {
        //遇到预导者直接忽略踩点
        if (SVGameManager.VisitMode == false)
        {
            startTime = Time.time;
            //播放音乐
                _clip = Resources.Load("Sounds/" + gameObjectName) as AudioClip;
            if (null != _clip)
                NGUITools.PlaySound(_clip);
            
            // Lower-cased copy for matching "any" and "none"; a null name becomes empty.
            string gameObjectNameCache = gameObjectName == null ? "" : gameObjectName.ToLower();
            if (string.IsNullOrEmpty(gameObjectName) == false)
            {
                _itemobj = GameActionUtils.FindObjectByName(gameObjectName);
            }

            // normal or any interaction
            if (gameObjectNameCache == kInteractionTypeAny && !DialogManager.Instance.AnyQueuedDialogs())
            {
            }
            // gestures that require interaction 手势交互
            if (gameObjectNameCache != kInteractionTypeAny && gameObjectNameCache != kInteractionTypeNone && _itemobj != null && _itemobj.layer == LayerMask.NameToLayer("MarketHud"))
            {
                // force callback to see if it works better with the tutorial
                ForcedQuestFlowState.activateState().forcePhase(gestureType, gameObjectName, duration);
                // This branch runs only for found targets on the MarketHud layer.
                ForcedQuestFlowState.callback = OnInteractDelegate;

                AdjustBoxCollider(true);
            }

            // showArrowDir is called only for real target names. If it fails, the step logs, marks
            // itself started and complete, and ends. The else branch also runs for "any" and
            // "none", so those still enter the forced phase with the callback.
            if (gameObjectNameCache != kInteractionTypeAny && gameObjectNameCache != kInteractionTypeNone
                && !ShowWorldArrowAction.showArrowDir(gameObjectName, (BouncyArrow.ArrowDirection)arrowDir, 0, 0, arrowUIOffsetY, arrowUIOffsetX,arrowType))
            {
                GameProtoActions.Log("LimitInteractionAction could not find target game object: " + gameObjectName);
                _hasStarted = true;
                _isComplete = true;
                ForceComplete();
            }
            else
            {
                ForcedQuestFlowState.activateState().forcePhase(gestureType, gameObjectName, duration);
                ForcedQuestFlowState.callback = OnInteractDelegate;
                AdjustBoxCollider(true);
            }

            // Runs on both branches and passes the found object, or null.
            ForcedQuestFlowState.Instance.setForcedLimitObject(_itemobj);

            // Targets without an SVButtonAction get one. Only EnergySlider has its trigger set to
            // OnClick; other targets keep the default.
            if (_itemobj != null && _itemobj.GetComponent<SVButtonAction>() == null)
            {
                SVButtonAction ba = _itemobj.AddComponent<SVButtonAction>();
                if (gameObjectName.Equals("EnergySlider")) {
                    ba.trigger = SVButtonTrigger.OnClick;
                }
            }

            // For bear_da, the arrow is made to follow the target's transform.
            if (_isComplete == false && BouncyArrow.Instance != null && gameObjectName.Equals("bear_da"))
            {
                SVUIFollowTarget followTarget = BouncyArrow.Instance.gameObject.GetComponent<SVUIFollowTarget>(); 
                followTarget.Target = _itemobj.transform;
            }


            // For the friends HUD button, the backdrop is shown and the HUD disperse reset runs
            // with 0.5.
            if (_isComplete == false && gameObjectName != null && gameObjectName.Equals("btn-hud-friends"))
            {
                UIRoot.SetFtueBg(true);
                HUDTweenManager.Instance.RaiseReset(HUDTweenType.disperse, 0.5f);
            }

        }
    }
    public override void Update()
    {
        // A named target that was never found, or is gone now, ends the step at once. "any" and
        // "none" skip this check.
        string gameObjectNameCache = gameObjectName == null ? "" : gameObjectName.ToLower();
        if (gameObjectNameCache != kInteractionTypeAny && gameObjectNameCache != kInteractionTypeNone && _itemobj == null)
        {
            ForceComplete();
            return;
        }  
        // For example, with duration 5 and a start time of 10, the step ends on the first frame
        // after time 15.
        if (duration != 0 && Time.time - startTime > duration)
        {
            ForceComplete();
        }
    }
}
