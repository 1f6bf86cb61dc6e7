using UnityEngine;

public class HeroBehavior : MonoBehaviour
{
}
