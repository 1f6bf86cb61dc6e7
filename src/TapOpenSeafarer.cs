// SKELETON
using UnityEngine;

public class TapOpenSeafarer : MonoBehaviour
{
}
