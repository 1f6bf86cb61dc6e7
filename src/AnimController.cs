using UnityEngine;

public class AnimController : MonoBehaviour
{
}
