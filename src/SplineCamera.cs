// SKELETON
using UnityEngine;

public class SplineCamera : MonoBehaviour
{
}
