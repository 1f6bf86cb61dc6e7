// SKELETON
using UnityEngine;

public class ResourceUpdater : MonoBehaviour
{
}
