using UnityEngine;

public class WalkableAreaController : MonoBehaviour
{
}
