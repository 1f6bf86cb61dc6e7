/*
 * Drags a target transform with the pointer along a plane, keeps momentum after release, turns
 * wheel scrolling into momentum, and clamps the target's local position to a rectangle. The
 * rectangle limits are interpolated from border pairs by ComputeBorder, first in Start from the
 * HUD camera's orthographic size and again on every SuperMarket.CameraPinchEvent. OnPress starts a
 * drag and clears momentum, OnDrag moves the target and builds momentum, and LateUpdate spends
 * that momentum while nothing is pressed. LocatePanel runs after each of these, so the clamp
 * follows every move.
 */
using UnityEngine;
/// <summary>
/// Allows dragging of the specified scroll view. Add this script to each draggable object.
/// </summary>

public class MarketDragBg : IgnoreTimeScale
{
    public Transform target;
    public float scrollWheelFactor;
    public bool restrictWithinPanel;

    public static MarketDragBg instance = null; //单例

    /// <summary>
    /// Current clamp limits used by LocatePanel: x is kept in [left, right] and y in [down, up].
    /// ComputeBorder overwrites them, so these serialized values only hold until Start runs.
    /// </summary>
    [SerializeField]
    private float left = -130f;
    [SerializeField]
    private float right = 130f;
    [SerializeField]
    private float up = 130f;
    [SerializeField]
    private float down = -130f;

    /// <summary>
    /// Each pair gives one limit at both ends of the zoom range: .x is used when the camera size
    /// equals the max passed to ComputeBorder, .y when it equals the min.
    /// </summary>
    [SerializeField]
    private Vector2 leftBorder = new Vector2(-130f, -130f);
    [SerializeField]
    private Vector2 rightBorder = new Vector2(130f, 130f);
    [SerializeField]
    private Vector2 upBorder = new Vector2(130f, 130f);
    [SerializeField]
    private Vector2 downBorder = new Vector2(-130f, -130f);


    /// <summary>
    /// Per-axis multiplier applied to drag offsets in the target's local space and to scroll-driven
    /// momentum.
    /// </summary>
    public Vector3 scale = Vector3.one;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public float momentumAmount = 35f;

    private Plane mPlane;
    private Vector3 mLastPos;
    private Vector3 mMomentum = Vector3.zero;

    private UIPanel mPanel;
    public enum DragEffect
    {
        None,
        Momentum,
        MomentumAndSpring,
    }

    /// <summary>
    /// Screen-type widening is applied to the border pairs before the first ComputeBorder call, so
    /// it is part of every later recompute.
    /// </summary>
    void Start()
    {
        if (SuperMarket.Instance != null)
        {
            if (SVUIManager.Instance.isPad())
            {
                this.leftBorder.x -= 350f;
                this.rightBorder.x += 350f;
            }
            else if (SVUIManager.Instance.isWideScreen())
            {
                this.leftBorder +=  new Vector2(200f, 200f);
                this.rightBorder -= new Vector2(200f, 200f);
            }
        }

        if (!MarketHud.isVisitMode)
        {
            instance = this;
        }
        // Recomputes the limits whenever the camera is pinched; OnDestroy removes the handler.
        SuperMarket.CameraPinchEvent += ComputeBorder;
        float orSize = 2.0f;
        if (SVUIManager.Instance.HudCamera != null)
        {
            orSize = SVUIManager.Instance.HudCamera.orthographicSize;
        }
        // Example with the default pairs and orSize 2.0: t = (2.0 - 1.1) / 1.7 ≈ 0.53, and left
        // stays -130 because both ends of its pair are equal.
        ComputeBorder(orSize, 1.1f, 2.8f);
        

        // These level offsets change both the current limits and the pairs, so they hold now and
        // also after the next pinch recompute.
        if (SVUIManager.Instance.isPad())
        {
            if (SuperMarket.Instance.marketLevel == MarketLevel.Market_LV_2)
            {
                this.up -= 45f;
                this.upBorder.x -= 45f;
                this.upBorder.y -= 45f;
                this.down += 45f;
                this.downBorder.x += 45f;
                this.downBorder.y += 45f;
                this.left += -125f;
                this.leftBorder.x += -125f;
                this.leftBorder.y += -125f;
                this.right += 100f;
                this.rightBorder.x += 100f;
                this.rightBorder.y += 100f;
            }
            else if (SuperMarket.Instance.marketLevel == MarketLevel.Market_LV_3)
            {
                this.left += -150f;
                this.leftBorder.x += -150f;
                this.leftBorder.y += -150f;
                this.right += 150f;
                this.rightBorder.x += 150f;
                this.rightBorder.y += 150f;
            }
        }
    }

    void OnDestroy()
    {
        // Unsubscribes so the static pinch event stops calling into a destroyed component.
        SuperMarket.CameraPinchEvent -= ComputeBorder;
    }

    public void ComputeBorder(float size, float min, float max)
    {
        // t is 0 at size == min and 1 at size == max; sizes outside that range give t outside [0,
        // 1] and extrapolate past the pairs. Example on a pad: leftBorder becomes (-480, -130),
        // and at t ≈ 0.53 left = -480 + 350 × 0.47 ≈ -315.
        float t = (size - min) / (max - min);
        left = leftBorder.x + (leftBorder.y - leftBorder.x) * (1.0f - t);
        right = rightBorder.x + (rightBorder.y - rightBorder.x) * (1.0f - t);
        up = upBorder.x + (upBorder.y - upBorder.x) * (1.0f - t);
        down = downBorder.x + (downBorder.y - downBorder.x) * (1.0f - t);
    }
        
    /// <summary>
    /// Find the panel responsible for objects being dragged. Contrary to the drag script, the search happens continuously.
    /// </summary>

    void FindPanel()
    {
        mPanel = (target != null) ? UIPanel.Find(target, false) : null;
        // Without a panel there are no bounds to constrain against, so the panel restriction is
        // turned off.
        if (mPanel == null) restrictWithinPanel = false;
    }

	void OnClick()
	{
		MarketNotifications.RaiseClickNewOperation();
	}

    /// <summary>
    /// Widget bounds of the target relative to the panel; OnDrag shifts its center by each move so
    /// constraining does not need a full recalculation.
    /// </summary>
    private Bounds mBounds;

    /// <summary>
    /// Record the press.
    /// </summary>

    void OnPress(bool pressed)
    {
        if (enabled && NGUITools.GetActive(gameObject) && target != null)
        {
            // mPressed is read by LateUpdate to stop spring and momentum motion while a finger is
            // down.
            mPressed = pressed;

            if (pressed)
            {
                if (restrictWithinPanel && mPanel == null) FindPanel();
                if (restrictWithinPanel) mBounds = NGUIMath.CalculateRelativeWidgetBounds(mPanel.cachedTransform, target);

                // Remove all momentum on press
                mMomentum = Vector3.zero;
                mScroll = 0f;

                // Disable the spring movement
                SpringPosition sp = target.GetComponent<SpringPosition>();
                if (sp != null) sp.enabled = false;

                // Remember the hit position
                mLastPos = UICamera.lastHit.point;

                // Create the plane to drag along
                Transform trans = UICamera.currentCamera.transform;
                // The drag plane passes through the hit point and faces back along the panel's
                // rotation, or the camera's if there is no panel; OnDrag raycasts onto it.
                mPlane = new Plane((mPanel != null ? mPanel.cachedTransform.rotation : trans.rotation) * Vector3.back, mLastPos);
            }
            else if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None && dragEffect == DragEffect.MomentumAndSpring)
            {
                // On release with spring mode, the target is pulled back inside the clipped panel
                // bounds.
                mPanel.ConstrainTargetToBounds(target, ref mBounds, false);
            }
        }
        // Runs on press and on release, even when the component is disabled or has no target;
        // target is read unchecked inside.
        LocatePanel();

        
    }

    /// <summary>
    /// Drag the object along the plane.
    /// </summary>

    void OnDrag(Vector2 delta)
    {
        // Drags are ignored unless the market reports an active drag.
        if (!SuperMarket.Instance.isDragging)
        {
            return;
        }

        if (enabled && NGUITools.GetActive(gameObject) && target != null)
        {
            // Lets the click be suppressed when the touch has moved far enough, so a drag does not
            // also fire OnClick.
            UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;

            Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
            float dist = 0f;

            if (mPlane.Raycast(ray, out dist))
            {
                Vector3 currentPos = ray.GetPoint(dist);
                // World-space move since the previous event. After scaling it also feeds momentum
                // at about 0.67 × 0.01 × momentumAmount of itself, e.g. 0.2345 × offset with the
                // default 35.
                Vector3 offset = currentPos - mLastPos;
                mLastPos = currentPos;

                // Converting to local space, scaling per axis and converting back lets scale
                // freeze or slow an axis of the target itself, not a world axis.
                if (offset.x != 0f || offset.y != 0f)
                {
                    offset = target.InverseTransformDirection(offset);
                    offset.Scale(scale);
                    offset = target.TransformDirection(offset);
                }

                // Adjust the momentum
                if (dragEffect != DragEffect.None)
                    mMomentum = Vector3.Lerp(mMomentum, mMomentum + offset * (0.01f * momentumAmount), 0.67f);

                // Move the target
                if (restrictWithinPanel)
                {
                    Vector3 before = target.localPosition;
                    target.position += offset;
                    // Keeps mBounds in step with the local move so the constraint below works on
                    // the current position.
                    mBounds.center = mBounds.center + (target.localPosition - before);

                    if (dragEffect != DragEffect.MomentumAndSpring && mPanel.clipping != UIDrawCall.Clipping.None)
                    {
                        // Without spring, hitting the edge stops the target at once and drops
                        // stored momentum and scroll.
                        if (mPanel.ConstrainTargetToBounds(target, ref mBounds, true))
                        {
                            mMomentum = Vector3.zero;
                            mScroll = 0f;
                        }
                    }
                }
                else
                {
                    target.position += offset;
                }
            }
        }

        // Applies the rectangle clamp after the move, on top of any panel constraint.
        LocatePanel();
    }
    void LateUpdate()
    {
        // Uses the real-time delta from the base class so momentum and springs advance even when
        // the time scale is changed.
        float delta = base.UpdateRealTimeDelta();

        if (target == null) return;

        // While pressed, springs stay off and wheel input is discarded so only the pointer moves
        // the target.
        if (mPressed)
        {
            // Disable the spring movement
            SpringPosition sp = target.GetComponent<SpringPosition>();
            if (sp != null) sp.enabled = false;
            mScroll = 0f;
        }
        else
        {
            // Wheel input becomes momentum: e.g. mScroll 2 adds -0.1 × scale, and mScroll then
            // springs toward 0.
            mMomentum += scale * (-mScroll * 0.05f);
            mScroll = NGUIMath.SpringLerp(mScroll, 0f, 20f, delta);

            // Momentum only moves the target when a panel is found; otherwise it decays below
            // without any movement.
            if (mMomentum.magnitude > 0.0001f)
            {
                if (mPanel == null) FindPanel();

                if (mPanel != null)
                {
                    // SpringDampen both shrinks mMomentum and returns this frame's step.
                    target.position += NGUIMath.SpringDampen(ref mMomentum, 9f, delta);

                    if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None)
                    {
                        mBounds = NGUIMath.CalculateRelativeWidgetBounds(mPanel.cachedTransform, target);
                        // After momentum moves the target, the spring is disabled when
                        // ConstrainTargetToBounds returns false.
                        if (!mPanel.ConstrainTargetToBounds(target, ref mBounds, dragEffect == DragEffect.None))
                        {
                            SpringPosition sp = target.GetComponent<SpringPosition>();
                            if (sp != null) sp.enabled = false;
                        }
                    }
                    LocatePanel();
                    // Returns early so momentum is not dampened a second time this frame.
                    return;
                }
            }
            else
            {
                mScroll = 0f;
            }
        }

        // Decays momentum without applying the returned step.
        NGUIMath.SpringDampen(ref mMomentum, 9f, delta);
        LocatePanel();
    }
    private bool mPressed = false;
    /// <summary>
    /// Accumulated wheel input, positive or negative; OnPress and LateUpdate clear it.
    /// </summary>
    private float mScroll = 0f;


    /// <summary>
    /// Scroll the object.
    /// </summary>

    void OnScroll(float delta)
    {
        if (enabled && NGUITools.GetActive(gameObject))
        {
            // Reversing the wheel direction discards what was accumulated the other way instead of
            // cancelling it slowly.
            if (Mathf.Sign(mScroll) != Mathf.Sign(delta)) mScroll = 0f;
            mScroll += delta * scrollWheelFactor;
        }
    }

    /// <summary>
    /// Axes are clamped one after another on the freshly read position; if left exceeds right, the
    /// right limit wins because it is checked second.
    /// </summary>
    void LocatePanel()
    {
        Vector3 pos = target.localPosition;
        if (pos.x <= left)
        {
            target.localPosition = new Vector3(left, pos.y, pos.z);
        }

        pos = target.localPosition;
        if (pos.x >= right)
        {
            target.localPosition = new Vector3(right, pos.y, pos.z);
        }

        pos = target.localPosition;
        if (pos.y <= down)
        {
            target.localPosition = new Vector3(pos.x, down, pos.z);
        }

        pos = target.localPosition;
        if (pos.y >= up)
        {
            target.localPosition = new Vector3(pos.x, up, pos.z);
        }
    }

}
