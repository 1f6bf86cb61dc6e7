using UnityEngine;

public class PathWayContoller : MonoBehaviour
{
}
