using UnityEngine;

// A delivery truck driving past the market along a path of points; it hides itself at the end of the path
// so that SuperMarket can send it again (popTruck).
public class MarketTruckMove : MonoBehaviour
{
    public float speed = 150f;

    private GameObject[] path;
    private int next;

    public void Setup(GameObject[] pathItems)
    {
        path = pathItems;
        next = 1;
    }

    public void popTruck(GameObject[] pathItems)
    {
        Setup(pathItems);
        if (path != null && path.Length > 0)
        {
            transform.localPosition = path[0].transform.localPosition;
        }
        gameObject.SetActive(true);
    }

    void Update()
    {
        if (path == null || next >= path.Length)
        {
            if (path != null)
            {
                path = null;
                gameObject.SetActive(false);
            }
            return;
        }
        Vector3 target = path[next].transform.localPosition;
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, target, speed * Time.deltaTime);
        if (Vector3.Distance(transform.localPosition, target) < 0.01f)
        {
            next++;
        }
    }
}
