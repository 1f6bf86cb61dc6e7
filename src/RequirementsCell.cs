// SKELETON
using UnityEngine;

public class RequirementsCell : MonoBehaviour
{
}
