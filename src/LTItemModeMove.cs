/*
 * Lets the player spin a target object about its local Y axis by dragging horizontally. It also
 * supports timed rotations to a given orientation. Update handles four things: inertia after
 * release, a running RotateTo lerp, a press that must raycast onto this object on the UI layer,
 * and per-frame drag deltas. The press is refused while the character model plays its
 * "change_vent" clip. m_lastMouseX holds float.MaxValue as the "no previous sample" marker shared
 * by the drag and release paths.
 */
using UnityEngine;

public class LTItemModeMove : MonoBehaviour
{
    public UnityEngine.Camera m_Camera;

    public UnityEngine.GameObject m_TargetItem;

    private bool m_bDragging;

    private bool m_bMoving;

    private float m_fLastSpeed;

    /// <summary>
    /// Per-frame decay factor for the post-release spin, capped at 1 so the spin never speeds up.
    /// </summary>
    [SerializeField]
    private float m_fInertia;

    private UnityEngine.Quaternion m_SrcQuat;

    private UnityEngine.Quaternion m_DesQuat;

    private float m_fRotateTime;

    private float m_fSrcTime;

    private bool m_bRotate;

    /// <summary>
    /// Equals float.MaxValue, the marker meaning no mouse sample has been taken since the last
    /// release.
    /// </summary>
    private float m_lastMouseX = 3.40282347E+38f;

    /// <summary>
    /// Degrees of yaw per pixel of horizontal mouse movement.
    /// </summary>
    public float BaseDis = 0.5f;

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    private void ResetCanRotation()
    {
        // Only acts when the target object has this exact name; each call flips its collider's
        // enabled state.
        if (m_TargetItem.name == "zhantai")
        {
            collider = m_TargetItem.GetComponent<Collider>();
            if (collider.enabled == true)
            {
                collider.enabled = false;
            }
            else
            {
                collider.enabled = true;
            }
        }
    }

    UnityEngine.GameObject gobj;
    UnityEngine.GameObject go;
    Collider collider;
    Quaternion quaternion;
    /// <summary>
    /// Set to true once the model is found to have a "change_vent" clip; this class never sets it
    /// back to false.
    /// </summary>
    bool isContailAniClip;

    void ResetRotation()
    {
        if (m_TargetItem.name == "zhantai")
        {
            m_TargetItem.transform.rotation = quaternion;
        }
    }

    private void FixedUpdate()
    {
    }

    public void RotateTo(Quaternion quat, float time)
    {
        // Starts a lerp from the current local rotation; Update advances it until the elapsed
        // fraction passes 1.
        m_bRotate = true;
        m_SrcQuat = m_TargetItem.transform.localRotation;
        m_DesQuat = quat;
        m_fSrcTime = UnityEngine.Time.time;
        m_fRotateTime = time;
    }

    public void SetAngle(Vector3 angle)
    {
        m_TargetItem.transform.localEulerAngles = angle;
    }

    public void ResetAngle()
    {
        // Zeroes only the yaw, keeping the X and Z angles.
        m_TargetItem.transform.localEulerAngles = new Vector3(m_TargetItem.transform.localEulerAngles.x, 0f, m_TargetItem.transform.localEulerAngles.z);
    }

    private void Update()
    {
        if (m_bMoving)
        {
            // Geometric decay, e.g. inertia 0.9 and speed 20 give 18, then 16.2, and so on, until
            // the speed falls below 0.01.
            m_fLastSpeed *= Mathf.Min(m_fInertia, 1f);
            Vector3 localEulerAngles = m_TargetItem.transform.localEulerAngles;
            // Subtracting means a rightward drag, which has a positive delta, turns the object to
            // lower Y angles.
            m_TargetItem.transform.localEulerAngles = new Vector3(localEulerAngles.x, localEulerAngles.y - (m_fLastSpeed * BaseDis), localEulerAngles.z);
            if (Mathf.Abs(m_fLastSpeed) < 0.01)
            {
                m_bMoving = false;
            }
        }
        if (m_bRotate)
        {
            float num = (UnityEngine.Time.time - m_fSrcTime) / m_fRotateTime;
            // Quaternion.Lerp clamps its factor, so the last frames past 1 hold the destination.
            m_TargetItem.transform.localRotation = Quaternion.Lerp(m_SrcQuat, m_DesQuat, num);
            if (num > 1f)
            {
                m_bRotate = false;
            }
        }
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            // Only colliders on the layer named "UI" are hit, within 1000 units of the UI camera.
            if (Physics.Raycast(UICamera.currentCamera.ScreenPointToRay(Input.mousePosition), out hit, 1000f, 1 << LayerMask.NameToLayer("UI")))
            {




                // A press elsewhere never starts a drag.
                if (hit.collider.gameObject == base.gameObject)
                {


                    if (gobj != null && gobj.transform.childCount > 0)
                    {
                        if (!isContailAniClip)
                        {
                            m_bDragging = true;
                        }
                    }
                    else
                    {
                        if (go == null)
                        {
                            if (gobj != null && gobj.transform.childCount > 0)
                            {
                                go = LTCharactor.Instance.roleParent.transform.GetChild(0).Find("root").gameObject;
                            }
                        }
                        if (go != null)
                        {
                            Animation anim = go.GetComponent<Animation>();
                            // Scans the clips once to learn whether the model has the
                            // "change_vent" clip.
                            if (anim != null)
                                foreach (AnimationState state in anim)
                                {
                                    if (state.name == "change_vent")
                                    {
                                        isContailAniClip = true;
                                    }
                                }

                        }

                        if (go != null && isContailAniClip)
                        {
                            // With that clip present, dragging starts only while it is not
                            // playing.
                            if (go.GetComponent<Animation>().IsPlaying("change_vent") == false)
                            {
                                m_bDragging = true;
                            }
                        }
                        else if (!isContailAniClip)
                        {
                            m_bDragging = true;
                        }


                    }
                }

            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            m_bDragging = false;
            // Release always starts the inertia phase; the last frame's delta becomes its speed.
            m_bMoving = true;
            if (m_lastMouseX != float.MaxValue)
            {
                // If no drag sample was taken, the previous speed is kept.
                m_fLastSpeed = Input.mousePosition.x - m_lastMouseX;
            }
            m_lastMouseX = float.MaxValue;
        }
        if (m_bDragging)
        {
            float num2 = 0f;
            if (m_lastMouseX != float.MaxValue)
            {
                // The first dragged frame only records the position, giving a zero delta, e.g.
                // then moving 10 px with BaseDis 0.5 turns the object 5 degrees.
                num2 = Input.mousePosition.x - m_lastMouseX;
            }
            m_lastMouseX = Input.mousePosition.x;
            if (num2 != 0f)
            {
                Vector3 localEulerAngles2 = m_TargetItem.transform.localEulerAngles;
                m_TargetItem.transform.localEulerAngles = new Vector3(localEulerAngles2.x, localEulerAngles2.y - (num2 * BaseDis), localEulerAngles2.z);
            }
        }
    }
}
