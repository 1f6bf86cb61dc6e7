// The farm camera: looks at a focus point from a distance, pans to places (with a callback), and is dragged and pinched by the player.
using System;
using UnityEngine;
using Holoville.HOTween;

public class SVRtsCameraController : MonoBehaviour, IGestureListener
{
    private static SVRtsCameraController _instance;

    public static SVRtsCameraController Instance
    {
        get
        {
            if (_instance == null)
            {
                Camera cam = Camera.main;
                if (cam == null)
                {
                    cam = new GameObject("Main Camera").AddComponent<Camera>();
                    cam.tag = "MainCamera";
                }
                _instance = cam.GetComponent<SVRtsCameraController>();
                if (_instance == null)
                {
                    _instance = cam.gameObject.AddComponent<SVRtsCameraController>();
                }
            }
            return _instance;
        }
    }

    // True while the player drags the camera, false when the drag ends.
    public static event Action<bool> CameraDragEvent;
    // The tutorial voice, stopped when the tutorial moves on.
    public static AudioSource FTUE_audio;

    public float minDistance = 300f;
    public float maxDistance = 3000f;
    public float defaultDistance = 1500f;
    public Vector3 minBounds = new Vector3(-5000f, 0f, -5000f);
    public Vector3 maxBounds = new Vector3(5000f, 0f, 5000f);
    // World units moved per screen pixel dragged, at the default distance.
    public float dragSpeed = 2f;

    private Vector3 _focus;
    private float _distance;
    private bool _dragging;

    void Awake()
    {
        _instance = this;
        _distance = defaultDistance;
        _focus = transform.position + transform.forward * _distance;
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public static void FocusCameraAt(Vector3 position, Action callback)
    {
        FocusCameraAt(position, 0f, callback, 1f);
    }

    public static void FocusCameraAt(Vector3 position, float distance, Action callback, float time = 1f)
    {
        Instance.FocusAtLocation(position, distance, time, true, callback, false);
    }

    public Vector3 GetCameraFocus(Vector3 offset = default(Vector3))
    {
        return _focus + offset;
    }

    public float GetPerspectiveDistance()
    {
        return _distance;
    }

    // Moves the camera to look at the position from the distance (0 keeps the distance) over the time, then calls back.
    public void FocusAtLocation(Vector3 position, float distance = 0f, float time = 1f, bool ease = true, Action onComplete = null, bool clamp = false)
    {
        _focus = clamp ? Clamp(position) : position;
        if (distance > 0f)
        {
            _distance = distance;
        }
        Vector3 target = _focus - transform.forward * _distance;
        HOTween.Kill(transform);
        if (time <= 0f)
        {
            transform.position = target;
            if (onComplete != null)
            {
                onComplete();
            }
            return;
        }
        TweenParms parms = new TweenParms().Prop("position", target).Ease(ease ? EaseType.EaseInOutQuad : EaseType.Linear);
        if (onComplete != null)
        {
            parms = parms.OnComplete(() => onComplete());
        }
        HOTween.To(transform, time, parms);
    }

    public void FocusAtClampedLocation(Vector3 position, float distance)
    {
        FocusAtLocation(position, distance, 1f, true, null, true);
    }

    private Vector3 Clamp(Vector3 p)
    {
        return new Vector3(Mathf.Clamp(p.x, minBounds.x, maxBounds.x), p.y, Mathf.Clamp(p.z, minBounds.z, maxBounds.z));
    }

    // Drags pan the camera over the ground, pinches zoom it.
    public bool HandleGesture(SVGestureEvent gesture)
    {
        SVDragEvent drag = gesture as SVDragEvent;
        if (drag != null)
        {
            if (gesture.Phase == GesturePhase.RELEASE)
            {
                SetDragging(false);
                return true;
            }
            SetDragging(true);
            float scale = dragSpeed * _distance / defaultDistance;
            Vector3 right = transform.right;
            Vector3 up = Vector3.Cross(right, Vector3.up);
            _focus = Clamp(_focus - (right * drag.DeltaMove.x + up * drag.DeltaMove.y) * scale);
            transform.position = _focus - transform.forward * _distance;
            return true;
        }
        SVPinchEvent pinch = gesture as SVPinchEvent;
        if (pinch != null && pinch.CurrentDistance > 0f)
        {
            float ratio = (pinch.CurrentDistance - pinch.DistanceDelta) / pinch.CurrentDistance;
            _distance = Mathf.Clamp(_distance * ratio, minDistance, maxDistance);
            transform.position = _focus - transform.forward * _distance;
            return true;
        }
        return false;
    }

    private void SetDragging(bool dragging)
    {
        if (_dragging != dragging)
        {
            _dragging = dragging;
            if (CameraDragEvent != null)
            {
                CameraDragEvent(dragging);
            }
        }
    }
}
