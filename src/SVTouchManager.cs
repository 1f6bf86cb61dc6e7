// Turns finger input into gestures (tap, drag, hold, pinch) and hands them to the current game state, then to the touched object.
using UnityEngine;

public class SVTouchManager : MonoBehaviour
{
    private static SVTouchManager _instance;

    public static SVTouchManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("SVTouchManager").AddComponent<SVTouchManager>();
            }
            return _instance;
        }
    }

    public bool ProcessInput = true;
    // Touches on the UI do not reach the world.
    public bool guiTouchSwallow = true;
    // Moves shorter than this (pixels) are still a tap; downs longer than holdTime (seconds) are a hold.
    public float tapMaxMove = 10f;
    public float holdTime = 0.6f;

    private bool _down;
    private Vector2 _downPos;
    private Vector2 _lastPos;
    private float _downTime;
    private bool _held;
    private GameObject _downSelection;
    private POLAndroidGesture<DragGesture> _drag;
    private float _pinchDistance = -1f;

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    void Update()
    {
        if (!ProcessInput)
        {
            return;
        }
        if (Input.touchCount >= 2)
        {
            Pinch(Input.GetTouch(0).position, Input.GetTouch(1).position);
            return;
        }
        _pinchDistance = -1f;
        Vector2 pos = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            FingerDown(pos);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            FingerUp(pos);
        }
        else if (Input.GetMouseButton(0))
        {
            FingerMove(pos);
        }
    }

    public void FingerDown(Vector2 position)
    {
        _down = true;
        _held = false;
        _drag = null;
        _downPos = position;
        _lastPos = position;
        _downTime = Time.realtimeSinceStartup;
        _downSelection = Pick(position);
    }

    public void FingerMove(Vector2 position)
    {
        if (!_down)
        {
            return;
        }
        if (_drag == null && (position - _downPos).magnitude > tapMaxMove)
        {
            _drag = new POLAndroidGesture<DragGesture>(new DragGesture { StartPosition = _downPos, Position = _downPos });
            SendDrag(GesturePhase.GE_BEGIN, _downPos);
        }
        if (_drag != null)
        {
            _drag.Gesture.Position = position;
            SendDrag(GesturePhase.GE_PROGRESS, position);
        }
        else
        {
            long elapsed = (long)((Time.realtimeSinceStartup - _downTime) * 1000f);
            Dispatch(new SVFingerHoverEvent { Phase = GesturePhase.GE_PROGRESS, Position = position, Selection = _downSelection, ElapsedTime = elapsed });
        }
        if (_drag == null && !_held && Time.realtimeSinceStartup - _downTime >= holdTime)
        {
            _held = true;
            var press = new POLAndroidGesture<LongPressGesture>(new LongPressGesture { Position = position });
            press.StartTime = _downTime;
            Dispatch(new SVHoldEvent { Phase = GesturePhase.GE_BEGIN, Position = position, Selection = _downSelection, eventSource = press });
        }
        _lastPos = position;
    }

    public void FingerUp(Vector2 position)
    {
        if (!_down)
        {
            return;
        }
        FingerMove(position);
        _down = false;
        if (_drag != null)
        {
            SendDrag(GesturePhase.RELEASE, position);
            _drag = null;
        }
        else if (!_held)
        {
            Dispatch(new SVTapEvent { Phase = GesturePhase.END, Position = position, Selection = _downSelection });
        }
        Dispatch(new SVFingerUpEvent { Phase = GesturePhase.END, Position = position, Selection = _downSelection });
    }

    private void SendDrag(GesturePhase phase, Vector2 position)
    {
        Dispatch(new SVDragEvent { Phase = phase, Position = position, Selection = _downSelection, StartPosition = _downPos, DeltaMove = position - _lastPos, eventSource = _drag });
    }

    public void Pinch(Vector2 finger0, Vector2 finger1)
    {
        float distance = (finger0 - finger1).magnitude;
        GesturePhase phase = _pinchDistance < 0f ? GesturePhase.GE_BEGIN : GesturePhase.GE_PROGRESS;
        float delta = _pinchDistance < 0f ? 0f : distance - _pinchDistance;
        _pinchDistance = distance;
        _down = false;
        Dispatch(new SVPinchEvent { Phase = phase, Position = (finger0 + finger1) * 0.5f, CurrentDistance = distance, DistanceDelta = delta });
    }

    // Offers the gesture to the current game state's listeners, then to the touched object; true when used.
    public bool Dispatch(SVGestureEvent gesture)
    {
        if (!ProcessInput || gesture == null)
        {
            return false;
        }
        if (guiTouchSwallow && HitsUI(gesture.Position) && gesture.Selection == null)
        {
            return false;
        }
        SVGameState state = SVGameStateManager.Instance.CurrentState();
        if (state != null && state.HandleGesture(gesture))
        {
            return true;
        }
        for (Transform t = gesture.Selection != null ? gesture.Selection.transform : null; t != null; t = t.parent)
        {
            if (t.GetComponent<SVTouchDelegate>() != null || t.GetComponent<SVTouchBehavior>() != null)
            {
                return SVTouchBehavior.DispatchToObject(gesture, t.gameObject);
            }
        }
        return false;
    }

    // The world object under the screen point.
    private static GameObject Pick(Vector2 screenPosition)
    {
        Camera cam = Camera.main;
        RaycastHit hit;
        if (cam != null && Physics.Raycast(cam.ScreenPointToRay(screenPosition), out hit))
        {
            return hit.collider.gameObject;
        }
        return null;
    }

    private static bool HitsUI(Vector2 screenPosition)
    {
        Camera hud = SVUIManager.Instance.HudCamera;
        return hud != null && hud != Camera.main && Physics.Raycast(hud.ScreenPointToRay(screenPosition), out _);
    }
}
