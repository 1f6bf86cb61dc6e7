/*
 * A floating tool widget that shows a resource icon and required amount, and turns a
 * press-and-drag into an interaction with a target collider. Setup loads the resource and the
 * currency inventory and enters idle. A press switches to active, which enlarges the drag collider
 * and plays the animations and trail. While active, Update raycasts the target each time the
 * widget has moved; once the ray hits, UpdateDrag waits for a rightward drag past 50 pixels, calls
 * the target's IToolInteractDelegate and drops to inactive. Releasing ends the controller's
 * session and destroys the widget.
 */
using CYRINO.Dravalin.ZLocalization;
using UnityEngine;

public class ToolInteractionWindow : MonoBehaviour
{
	public UISprite ResourceIcon;
	public UILabel ResourceAmount;
    public UISprite ResourceIconSmall;
    
    public PlatformSpecificUIResize PlatformResize;
    
    public GameObject IdleBackground;
    public GameObject ToolContainer;
    public Animation TouchInteractAnimation;
    public ParticleSystem TouchTrail;
    
    public Color NormalResourceColor;
    public Color NormalResourceOutlineColor;
    
    public Color OutOfResourceColor;
    public Color OutOfResourceOutlineColor;
	
	public SVUIFollowTarget FollowTarget;
	
	// Presentation state
	protected ProtoInventoryItem _resourceType;
    /// <summary>
    /// Last inventory count read; Update compares it with the live count to know when to refresh
    /// the label.
    /// </summary>
    protected int _currentAmount;
    protected SVInventory _currentInventory;
	/// <summary>
	/// Compared against the inventory count; a negative value makes UpdateResource leave the label
	/// untouched.
	/// </summary>
	protected int _requirement;
    protected ToolInteractionState _currentState;

    /// <summary>
    /// Set once the ray hits the target; this stops further raycasts and lets UpdateDrag act. Every
    /// state change in this class clears it.
    /// </summary>
    protected bool _dragging;
    protected BoxCollider _dragCollider;
    /// <summary>
    /// Collider size as built, restored when leaving active.
    /// </summary>
    protected Vector3 _pickSize;

    /// <summary>
    /// Screen position of the press, the origin for the drag distance and direction test.
    /// </summary>
    protected Vector3 _startPosition;

    public bool IsActiveOrIdle { get { return _currentState == ToolInteractionState.active ||
            _currentState == ToolInteractionState.idle; } }

    public bool IsActive { get { return _currentState == ToolInteractionState.active; } }

    protected Transform _transform;
	/// <summary>
	/// Widget position on the last active frame; the target raycast runs only when the position
	/// differs.
	/// </summary>
	protected Vector3 _prevPos;
	
	// The collider of the object we are trying to interact with.
	protected Collider _targetCollider;
    
    protected virtual void OnDestroy()
    {
        SVGameManager.VisitModeChanging -= OnVisitModeChanging;
    }
    
    /// <summary>
    /// A press records where the drag starts; a release ends the session through the controller and
    /// then destroys this object.
    /// </summary>
    protected virtual void OnPress(bool pressed)
	{
        if(pressed)
        {
            SwitchState(ToolInteractionState.active);

            _startPosition = Input.mousePosition;
        }
        else
        {
            ToolInteractController.Instance.EndInteractionMode();
            Destroy(gameObject);
        }
	}
	
	protected virtual void OnVisitModeChanging(bool visit)
    {
        // Unity's overloaded equality makes this false for a destroyed component, so a handler
        // still registered after destruction does nothing. The widget is hidden while visiting and
        // shown otherwise.
        if(this != null)
        {
            gameObject.SetActive(!visit);
        }
    }
    
    public void SetRequirement(int requirement)
    {
        // Clamps to at least 1, so 0 or -5 become 1, then refreshes the label.
        _requirement = Mathf.Max(1, requirement);
        
        UpdateResource();

    }
	
	/// <summary>
	/// requiredAmount is stored unclamped here. Idle is entered before the inventory lookup, so the
	/// state visuals are set even if the resource or inventory is not found; in that case the icon
	/// and label keep their previous contents.
	/// </summary>
	public virtual void Setup(string targetName,string resourceType, int requiredAmount, Collider targetCollider = null, MillStage.Opertion_Type operationType = MillStage.Opertion_Type.DEFAULT)
	{
        _resourceType = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>(resourceType);
        _requirement = requiredAmount;
        _targetCollider = targetCollider;
		_transform = this.transform;
        
        // The collider's original size is kept in _pickSize so idle and inactive can restore it
        // after active enlarges it.
        _dragCollider = GetComponent<BoxCollider>();
        
        if(_dragCollider != null)
            _pickSize = _dragCollider.size;
        
        SwitchState(ToolInteractionState.idle);
		
        _currentInventory = SVPlayer.Instance.GetInventory("currency");
		if (_resourceType != null && _currentInventory != null)
		{
			if (ResourceIcon != null)
            {
				ResourceIcon.atlas = SVUIManager.Instance.GetAtlasForSpriteName(_resourceType.icon);
				ResourceIcon.spriteName = _resourceType.icon;
				ResourceIcon.MakePixelPerfect();
                
				Transform t = ResourceIcon.transform;
				// Scaling after MakePixelPerfect leaves the icon at three quarters of its native
				// sprite size.
				t.localScale = t.localScale * .75f;
			}
            
            UpdateResource();
		}
        
        // Registered when Setup runs, and removed in OnDestroy.
        SVGameManager.VisitModeChanging += this.OnVisitModeChanging;
	}


    public virtual void SwitchState(ToolInteractionState state)
    {
        // Acts only on a real change, so setting the same state again replays nothing. Idle shows
        // the background, small icon, amount and tool and follows the target; active hides the
        // info parts, stops following and plays the effects; inactive hides everything but keeps
        // the object active.
        if (_currentState != state)
        {
            _currentState = state;
            _dragging = false;

            switch(_currentState)
            {
                case ToolInteractionState.inactive:

                GameHelper.ResetAnimation(gameObject.GetComponent<Animation>());

                GameHelper.ResetAnimation(TouchInteractAnimation);
                gameObject.SetActive(true);
                if (_dragCollider != null)
                    _dragCollider.size = _pickSize;
                if (IdleBackground != null)
                    IdleBackground.SetActive(false);
                if(ResourceIconSmall != null)
                    ResourceIconSmall.gameObject.SetActive(false);
                if (ResourceAmount != null)
                    ResourceAmount.gameObject.SetActive(false);
                if(ToolContainer != null)
                    ToolContainer.SetActive(false);
                if (TouchTrail != null)
                    TouchTrail.Stop();
                if(FollowTarget != null)
                    FollowTarget.enabled = false;
                break;

                case ToolInteractionState.idle:

                    GameHelper.ResetAnimation(gameObject.GetComponent<Animation>());

                    GameHelper.ResetAnimation(TouchInteractAnimation);
                    gameObject.SetActive(true);
                    if (_dragCollider != null)
                        _dragCollider.size = _pickSize;
                    if (IdleBackground != null)
                        IdleBackground.SetActive(true);
                    if (ResourceIconSmall != null)
					    ResourceIconSmall.gameObject.SetActive(true);
                    if (ResourceAmount != null)
                        ResourceAmount.gameObject.SetActive(true);
                    if (ToolContainer != null)
                        ToolContainer.SetActive(true);
                    if (TouchTrail != null)
                        TouchTrail.Stop();
                    if (FollowTarget != null)
                        FollowTarget.enabled = true;
                break;

                case ToolInteractionState.active:

                    gameObject.SetActive(true);
                    if (_dragCollider != null)
                        _dragCollider.size = new Vector3(1000f, 1000f, 1f); // really large
                    if (IdleBackground != null)
                        IdleBackground.SetActive(false);
                    if (ResourceIconSmall != null)
                        ResourceIconSmall.gameObject.SetActive(false);
                    if (ResourceAmount != null)
                        ResourceAmount.gameObject.SetActive(false);
                    if (ToolContainer != null)
                        ToolContainer.SetActive(true);

                    // No null check here: the widget needs an Animation component to enter active.
                    gameObject.GetComponent<Animation>().Play();

                    if (TouchInteractAnimation != null)
                        TouchInteractAnimation.Play();
                    if (TouchTrail != null)
                        TouchTrail.Play();
                    if (FollowTarget != null)
                        FollowTarget.enabled = false;
                break;
            }
        }
    }
	
	protected virtual void Update()
    {
        // Refreshes only while the label is shown and the live count differs from the last one
        // read; for example, last read 3 and inventory now 5 calls UpdateResource.
        if (ResourceAmount != null &&
             ResourceAmount.gameObject.activeInHierarchy && 
             _resourceType != null && _currentInventory != null && 
             _currentAmount != _currentInventory.GetCount(_resourceType.id))
        {
            UpdateResource();
        }

        if (_currentState == ToolInteractionState.active && _targetCollider != null && !_dragging)
		{
			// Checks only on frames where the widget moved, casting from the pointer rather than
			// the widget; a hit sets _dragging, which stops later checks until the state changes.
			if (_prevPos != _transform.position)
			{
				RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                if (_targetCollider.Raycast(ray, out hit, Mathf.Infinity))
                {
                    // An obstacle on the hit transform gets its payment check as soon as the
                    // pointer reaches it.
                    RemovableObstacle ro = hit.transform.GetComponent<RemovableObstacle>();
                    if(ro != null)
                    {
                        ro.CheckPayment();
                    }

                    _dragging = true;
                }

			}
			_prevPos = _transform.position;
		}

        // Runs every frame; UpdateDrag does its own gating.
        UpdateDrag(50);
    }
	
	// total distance in *pixels*
    protected virtual void UpdateDrag(float distanceThreshold)
    {
        // Example: press at (100, 200), pointer now at (140, 240); the distance is about 56.6,
        // above 50, and 140 >= 100, so OnInteract fires with the resource id and the switch to
        // inactive blocks a repeat. At (60, 240) the distance is the same but the drag is
        // leftward, so nothing happens. A target without the delegate stays active and is checked
        // again each frame.
        if (_currentState == ToolInteractionState.active && _targetCollider != null && _dragging &&
             Vector3.Distance(Input.mousePosition, _startPosition) > distanceThreshold)
        {
            if (Input.mousePosition.x >= _startPosition.x)
            {
                IToolInteractDelegate interactDelegate = _targetCollider.GetComponent(typeof(IToolInteractDelegate)) as IToolInteractDelegate;

                if (interactDelegate != null)
                {
                    interactDelegate.OnInteract(_resourceType.id);
                    SwitchState(ToolInteractionState.inactive);
                }
            }
        }
    }
	
	/// <summary>
	/// Expects _currentInventory and _resourceType to be set whenever ResourceAmount is assigned.
	/// The label shows the requirement, not the owned count, and the count only picks the colour.
	/// Example: own 3, need 5 gives the out-of-resource colours and the text for 5; a requirement
	/// of 0 hides the label; a negative one skips all of this.
	/// </summary>
	private void UpdateResource()
	{
		if (ResourceAmount != null)
		{
			_currentAmount = _currentInventory.GetCount(_resourceType.id);

            if (_requirement >= 0)
            {
                if (_currentAmount < _requirement)
                {
                    ResourceAmount.color = OutOfResourceColor;
                    ResourceAmount.effectColor = OutOfResourceOutlineColor;
                }
                else
                {
                    ResourceAmount.color = NormalResourceColor;
                    ResourceAmount.effectColor = NormalResourceOutlineColor;
                }
                
                ResourceAmount.text = LocaleFormatter.formatNumber(_requirement);

                ResourceAmount.gameObject.SetActive(_requirement > 0);
            }
		}
	}
		
}
