// A camera flying along a path of nodes ("node1", "node2"... under the spline root), looking at a target.
using UnityEngine;

public class SplineCamera : MonoBehaviour
{
    [System.Serializable]
    public class Spline
    {
        public GameObject SplineRoot;
    }

    public Spline spline = new Spline();
    public Transform lookAt;
    public float SecondsPerNode = 0.5f;

    private bool _moving;
    private float _progress;

    public bool IsMoving
    {
        get { return _moving; }
    }

    private Transform Node(int index)
    {
        return spline.SplineRoot == null ? null : spline.SplineRoot.transform.Find("node" + index);
    }

    private int NodeCount
    {
        get { return spline.SplineRoot == null ? 0 : spline.SplineRoot.transform.childCount; }
    }

    // Back to the path's start (when the flight is to be played).
    public void SplineReset(bool toStart)
    {
        _progress = 0f;
        _moving = false;
        Transform first = Node(1);
        if (toStart && first != null)
        {
            transform.position = first.position;
            Look();
        }
    }

    public void SetBeginSwitch(bool begin)
    {
        _moving = begin && NodeCount > 1;
    }

    private void Update()
    {
        if (!_moving)
        {
            return;
        }
        _progress += Time.deltaTime / Mathf.Max(0.01f, SecondsPerNode);
        int segment = Mathf.FloorToInt(_progress);
        if (segment >= NodeCount - 1)
        {
            Transform last = Node(NodeCount);
            if (last != null)
            {
                transform.position = last.position;
            }
            _moving = false;
        }
        else
        {
            Transform from = Node(segment + 1);
            Transform to = Node(segment + 2);
            if (from != null && to != null)
            {
                transform.position = Vector3.Lerp(from.position, to.position, _progress - segment);
            }
        }
        Look();
    }

    private void Look()
    {
        if (lookAt != null)
        {
            transform.LookAt(lookAt);
        }
    }
}
