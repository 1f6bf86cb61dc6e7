using System;
using UnityEngine;

// A fixed walking route made of this object's children, in order: StartWay walks the walker along it.
public class PathWayContoller : MonoBehaviour
{
    public Transform walker;
    public float speed = 2f;

    private int next = -1;
    private Action arrived;

    public void StartWay(Action onArrived)
    {
        arrived = onArrived;
        next = 0;
        if (walker == null || transform.childCount == 0)
        {
            Finish();
        }
    }

    public bool isWayMoveOver()
    {
        return next < 0 || next >= transform.childCount;
    }

    void Update()
    {
        if (walker == null || isWayMoveOver())
        {
            return;
        }
        Vector3 target = transform.GetChild(next).position;
        walker.LookAt(new Vector3(target.x, walker.position.y, target.z));
        walker.position = Vector3.MoveTowards(walker.position, target, speed * Time.deltaTime);
        if (Vector3.Distance(walker.position, target) < 0.01f)
        {
            next++;
            if (isWayMoveOver())
            {
                Finish();
            }
        }
    }

    void Finish()
    {
        next = transform.childCount;
        Action done = arrived;
        arrived = null;
        if (done != null)
        {
            done();
        }
    }
}
