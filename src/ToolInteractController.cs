/*
 * Runs one tool-interaction session at a time on a chosen scene object. EnterInteractionMode
 * highlights the target, creates a ToolInteractionWindow from one of two prefabs, sets it up and
 * pins it to the target. EndInteractionMode removes the highlight, destroys that window and
 * reports false through EndInteractionCallback. Completion events from the mill, object-tool,
 * obstacle and money-tree code report true through the same callback, while UI freezes, visit-mode
 * changes and finishing gestures end the session. Handlers are added in Start and removed in
 * OnDestroy, and other code reaches the controller through the static Instance.
 */
using UnityEngine;

public class ToolInteractController : MonoBehaviour, IGestureListener
{
	public static ToolInteractController _instance;
	public GameObject ToolUIPrefab;
	
	// cached transform
	private Transform _transform;
	
	// cached camera controller.
	private SVRtsCameraController _cameraController;
	
	private bool _dragging;	
	
	private bool _clearable;	
	private Vector3 _fingerOffset;
	
	// If we currently have a target, this is it.
	private GameObject _firstHit;
	
	public delegate void EndInteractionCallbackHandler(bool success);
	/// <summary>
	/// Invoked with true when a tool action completes and with false whenever the session ends, so
	/// one session may report true and then false.
	/// </summary>
	public EndInteractionCallbackHandler EndInteractionCallback;
	
	public GameObject ToolUIPrefab2;
	
	private ToolInteractionWindow _toolUI;
	/// <summary>
	/// Returns the live window's GameObject, or null when no window exists.
	/// </summary>
	public GameObject toolUIElement
	{
		get
		{
			if(_toolUI != null)
				return _toolUI.gameObject;
			
			return null;
		}	
	}
	
	
	public static ToolInteractController Instance
	{
		get { return _instance; }
	}	
	
	void Awake()
    {
        // Only the first instance to wake claims the static slot; later ones leave it as it is.
        if (_instance == null)
        {
            _instance = this;
        }
    }

    private void OnDestroy()
    {
        SVEngineNotifications.UIFrozen -= this.UIFrozenCallback;
        MillStage.ObjectToolCompleteTap -= this.OnToolComplete;
        ObjectToolInteractStage.ObjectToolCompleteTap -= this.OnToolComplete;
        ObstacleStage.ObstacleStageCompleteTap -= this.OnToolComplete;
        SVGameManager.VisitModeChanged -= this.OnVisitModelChanged;
        MoneyTreeScript.CompleteSteal -= OnToolComplete;
    }

    /// <summary>
    /// Only signals success; the session stays open until EndInteractionMode runs.
    /// </summary>
    private void OnToolComplete(IProtoToolInteractStage interactData)
    {
        if (EndInteractionCallback != null)
            EndInteractionCallback(true);
    }

    void Start()
    {
        SVEngineNotifications.UIFrozen += this.UIFrozenCallback;
        MillStage.ObjectToolCompleteTap += this.OnToolComplete;
        ObjectToolInteractStage.ObjectToolCompleteTap += this.OnToolComplete;
        ObstacleStage.ObstacleStageCompleteTap += this.OnToolComplete;
        SVGameManager.VisitModeChanged += this.OnVisitModelChanged;
        MoneyTreeScript.CompleteSteal += OnToolComplete;
    }

    void UIFrozenCallback(bool freeze)
    {
        // interrupt the interaction
        if (freeze)
            EndInteractionMode();
    }
    
    private void OnVisitModelChanged(bool visit)
    {
         EndInteractionMode();
    }
    
    /// <summary>
    /// Each step checks for null, so calling this with no session open only fires the callback with
    /// false.
    /// </summary>
    public void EndInteractionMode()
    {
        if(_firstHit != null)
        {
            unhighlightObject(_firstHit);
            _firstHit = null;
        }

        if (_toolUI != null)
        {
            Destroy(_toolUI.gameObject);
            _toolUI = null;
        }

        if (EndInteractionCallback != null)
            EndInteractionCallback(false);   
    }
	
	/// <summary>
	/// The window is created only when none exists, so operationType picks the prefab on the first
	/// call only; later calls reuse the window and rerun Setup. targetObject must not be null,
	/// since its name and collider are read.
	/// </summary>
	public void EnterInteractionMode(string tool, int requiredAmount, GameObject targetObject, bool highlight = true, MillStage.Opertion_Type operationType = MillStage.Opertion_Type.DEFAULT)
	{
        gameObject.SetActive(true);
        
        if(_firstHit != null)
            unhighlightObject(_firstHit);
        
        _firstHit = targetObject;
        
        if(highlight)
            highlightObject(targetObject);
		
		if(_toolUI == null)
        {
            if(operationType != MillStage.Opertion_Type.DEFAULT)
            {
			   _toolUI = SVUIManager.Instance.CreateUIElement<ToolInteractionWindow>(ToolUIPrefab2);
            }
            else
            {
               _toolUI = SVUIManager.Instance.CreateUIElement<ToolInteractionWindow>(ToolUIPrefab);
            }
        }
		
		string name = targetObject.name;
		_toolUI.Setup(name, tool, requiredAmount, targetObject.GetComponent<Collider>(), operationType);
		
		// Set up the camera-independent follow script to stay stuck on the target object
		SVUIFollowTarget t = _toolUI.GetComponent<SVUIFollowTarget>();
		if(t != null)
			t.Target = targetObject.transform;
	}
	
	/// <summary>
	/// Ends the session on any finishing gesture except a drag while the guide dialog instance
	/// exists; the arrows are hidden in both cases. Returning false lets other listeners still get
	/// the gesture.
	/// </summary>
	public bool HandleGesture(SVGestureEvent gesture)
    {
        if(gesture.Phase == GesturePhase.END || gesture is SVFingerUpEvent || gesture is SVTapEvent)
        {
			// while the guide dialog is shown, ignore dragging (but allow tap event)
			if(FTUEGuideDialog.instance!=null && gesture is SVDragEvent){
				
			}
			else{
            	EndInteractionMode();
			}
            TuJianCard.HideArrow(true);
            QuestStatusDialogCell.HideArrow(true);
        }
        
        // don't consume any gestures here
        return false;    
    }
	
	/*
	 * Fire a quick event telling the game engine that this will be a touched object. Used to play effects
	 *  on objects that we're interacting with.
	 * */
	public void highlightObject(GameObject go)
	{
		// Sends a begin event with tintOrHighlight 2; objects without an EventComponent are left
		// as they are.
		EventComponent ec = go.GetComponent<EventComponent>();
        if(ec != null)
		{
			TouchEvent te = TouchEvent.CreateEvent("TouchEvent_HighlightBegin", 2);
    	    ec.FireEvent(te);
		}
	}
	
	public bool IsSelected(GameObject go)
	{
		return go == _firstHit;
	}
	
	public void unhighlightObject(GameObject go)
	{
		// The end event uses the default tintOrHighlight of 0.
		EventComponent ec = go.GetComponent<EventComponent>();
        if(ec != null)
		{
			TouchEvent te = TouchEvent.CreateEvent("TouchEvent_HighlightEnd");
    	    ec.FireEvent(te);
		}
	}
}
