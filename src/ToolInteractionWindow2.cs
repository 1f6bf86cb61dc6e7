/*
 * A variant of the tool widget whose setup and update depend on the MillStage operation type.
 * Setup chooses the icon sprite from the operation type, the resource id and words in the target's
 * name, and shows or hides the amount label to match. For DEFAULT, STEAL and hammer or shovel
 * icons, Update falls back to the base press-and-drag behaviour. Otherwise the widget sweeps: each
 * time it moves while active it raycasts the whole scene, and each newly hit MillStage is
 * completed (SICKLE) or handed the resource (SOW). Release saves user data, ends the session and
 * destroys the widget.
 */
using System;
using System.Linq;
using UnityEngine;

public class ToolInteractionWindow2 : ToolInteractionWindow
{
    /// <summary>
    /// Last MillStage object the sweep hit; static, so all instances share it.
    /// </summary>
    public static GameObject curhitobj;
    
    /// <summary>
    /// Transform hit by the previous sweep ray; a new hit is acted on only when it differs from
    /// this one.
    /// </summary>
    private Transform _preTargetTrans;

    /// <summary>
    /// Stored by Setup; it selects the icon rules there and chooses base or sweep handling in
    /// Update.
    /// </summary>
    private MillStage.Opertion_Type _operationType;
    
    /// <summary>
    /// A press behaves as in the base class. On release the order is: request a save, drop to
    /// inactive so the visuals and collider size reset, end the controller's session, then destroy
    /// this object. The declaration hides the base method rather than overriding it.
    /// </summary>
    protected new virtual void OnPress(bool pressed)
    {
        if (pressed)
        {
            SwitchState(ToolInteractionState.active);

            _startPosition = Input.mousePosition;
        }
        else
        {
           
            SVGameManager.RequestSaveUserBlob();
            // back up to normal widget controls
            SwitchState(ToolInteractionState.inactive);

            // End the interaction mode.
            ToolInteractController.Instance.EndInteractionMode();

            // Destroy self
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Repeats the base setup but neither stores requiredAmount directly nor scales the icon; the
    /// requirement is set, clamped to at least 1, only in the SOW branch for resources other than
    /// Water_01 and in the default branch.
    /// </summary>
    public override void Setup(string targetName, string resourceType, int requiredAmount, Collider targetCollider = null, MillStage.Opertion_Type operationType = MillStage.Opertion_Type.DEFAULT)
    {
        _operationType = operationType;
        
        _resourceType = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>(resourceType);
        _targetCollider = targetCollider;
        _transform = this.transform;

        _dragCollider = GetComponent<BoxCollider>();

        if (_dragCollider != null)
            _pickSize = _dragCollider.size;

        SwitchState(ToolInteractionState.idle);

        _currentInventory = SVPlayer.Instance.GetInventory("currency");
        if (_resourceType != null && _currentInventory != null)
        {
            if (ResourceIcon != null)
            {
                // Starting sprite name, which STEAL keeps for resources other than Water_01.
                string resName = "Water_01_icon";

                // Hides the small icon and the amount that idle just showed; each branch then
                // turns back on what it needs.
                if (ResourceIconSmall != null)
                {
                    ResourceIconSmall.gameObject.SetActive(false);
                }

                if (ResourceAmount != null)
                {
                    ResourceAmount.gameObject.SetActive(false);
                }

                switch (_operationType)
                {
                    case MillStage.Opertion_Type.SICKLE:
                        if (resourceType == "Water_01")
                            resName = "nongtian1";
                        else
                            resName = "basket";
                        break;

                    case MillStage.Opertion_Type.SOW:
                        if (resourceType == "Water_01")
                        {
                            resName = "Water_01_icon";
                        }
                        else
                        {
                            // The target name picks the icon: names containing Crop or Tree get
                            // the speed-seed sprite, names containing any of the four listed words
                            // get the soft-currency sprite, and all others get the resource's own
                            // icon; the first two cases also show the small icon.
                            if (targetName.Contains("Crop") || targetName.Contains("Tree"))
                            {
                                resName = "currency-speedSeed-001";
                                if (ResourceIconSmall != null)
                                {
                                    ResourceIconSmall.gameObject.SetActive(true);
                                }
                            }
                            else if (targetName.Contains("Crab_Trap") || targetName.Contains("Beehive") || targetName.Contains("Toolshed") || targetName.Contains("Shrimp_Pot"))
                            {
                                resName = "currency-soft-001";
                                if (ResourceIconSmall != null)
                                {
                                    ResourceIconSmall.gameObject.SetActive(true);
                                }
                            }
                            else
                            {
                                resName = _resourceType.icon;
                            }

                            // The label is hidden here, but SetRequirement then runs
                            // UpdateResource, which shows it again for any requirement of at least
                            // 1, so it ends up visible.
                            if (ResourceAmount != null)
                            {
                                ResourceAmount.gameObject.SetActive(false);
                            }
                            SetRequirement(requiredAmount);
                        }
                        break;

                    case MillStage.Opertion_Type.STEAL:
                        if (ResourceAmount != null)
                        {
                            ResourceAmount.gameObject.SetActive(false);
                        }
                        if (resourceType == "Water_01")
                            resName = "haoyoutouN";
                        break;

                    default:
                        // Unlike the other branches, this uses ResourceAmount without a null
                        // check, so the default branch needs it assigned. SetRequirement shows the
                        // label with the requirement, then Hammer_01 and Water_01 hide it again.
                        ResourceAmount.gameObject.SetActive(true);
                        SetRequirement(requiredAmount);
                        if (resourceType == "Hammer_01")
                        {
                            resName = _resourceType.icon;
                            ResourceAmount.gameObject.SetActive(false);
                        }
                        else if (resourceType == "Water_01")
                        {
                            resName = "basket";
                            ResourceAmount.gameObject.SetActive(false);
                        }
                        else
                        {
                            resName = _resourceType.icon;
                        }
                        break;
                }

                // The chosen name selects both the atlas and the sprite, and the icon is then
                // sized to that sprite.
                ResourceIcon.atlas = SVUIManager.Instance.GetAtlasForSpriteName(resName);
                ResourceIcon.spriteName = resName;
                ResourceIcon.MakePixelPerfect();
            }
        }

        SVGameManager.VisitModeChanging += this.OnVisitModeChanging;
    }

    public override void SwitchState(ToolInteractionState state)
    {
        // Sets the same visuals as the base for each state, but leaves _dragging as it was, so a
        // later return to active keeps its earlier value.
        if (_currentState != state)
        {
            _currentState = state;

            switch (_currentState)
            {
                case ToolInteractionState.inactive:

                    GameHelper.ResetAnimation(gameObject.GetComponent<Animation>());

                    GameHelper.ResetAnimation(TouchInteractAnimation);
                    gameObject.SetActive(true);
                    if (_dragCollider != null)
                        _dragCollider.size = _pickSize;
                    if (IdleBackground != null)
                        IdleBackground.SetActive(false);
                    if (ResourceIconSmall != null)
                        ResourceIconSmall.gameObject.SetActive(false);
                    if (ResourceAmount != null)
                        ResourceAmount.gameObject.SetActive(false);
                    if (ToolContainer != null)
                        ToolContainer.SetActive(false);
                    if (TouchTrail != null)
                        TouchTrail.Stop();
                    if (FollowTarget != null)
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

    protected override void Update()
    {
        // The sprite-name test sends a hammer or shovel icon to the base path even for SICKLE or
        // SOW. base.Update in turn calls the UpdateDrag override below.
        if(_operationType == MillStage.Opertion_Type.DEFAULT || _operationType == MillStage.Opertion_Type.STEAL ||  ResourceIcon.spriteName == "Hammer_01_icon" || ResourceIcon.spriteName == "Shovel_01_icon")
        {
            base.Update();
        }
        else if (_currentState == ToolInteractionState.active && _targetCollider != null)
        {
            // Runs only on frames where the widget moved. Unlike the base, the ray tests every
            // collider in the scene, and _targetCollider only has to be non-null.
            if (_prevPos != _transform.position)
            {
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                if (Physics.Raycast(ray, out hit, Mathf.Infinity))
                {
                    // Example: successive hits A, A, B, A handle A, then B, then A again; the
                    // second A is skipped because it matches _preTargetTrans.
                    if (_preTargetTrans == null || _preTargetTrans != hit.transform )
                    {
                        MillStage ms = hit.transform.GetComponent<MillStage>();
                        if (ms != null)
                        {
                            curhitobj = hit.transform.gameObject;
                            switch (_operationType)
                            {
                                case MillStage.Opertion_Type.SICKLE:
                                    // Only stages whose Tap is set are completed; success then
                                    // goes straight to the controller's callback without ending
                                    // the session.
                                    if (ms.Tap)
                                    {
                                        ms.Complete();
                                        if (ToolInteractController.Instance.EndInteractionCallback != null)
                                            ToolInteractController.Instance.EndInteractionCallback(true);
                                    }
                                    break;
                                case MillStage.Opertion_Type.SOW:
                                    // Passes the resource id to the delegate on each newly reached
                                    // object, so one sweep can act on several.
                                    IToolInteractDelegate interactDelegate = hit.transform.GetComponent(typeof(IToolInteractDelegate)) as IToolInteractDelegate;
                                    if (interactDelegate != null)
                                    {
                                        interactDelegate.OnInteract(_resourceType.id);
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        // Updated on every hit, with or without a MillStage, so passing over any
                        // other object lets the last stage be handled again.
                        _preTargetTrans = hit.transform;
                    }
                }

            }
            _prevPos = _transform.position;
        }
    }

    protected override void UpdateDrag(float distanceThreshold)
    {
        // Follows the same rule as the base version: while active and dragging, a rightward drag
        // past the threshold calls the target delegate and goes inactive. It is reached only
        // through base.Update, since the sweep path never calls it.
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

}
