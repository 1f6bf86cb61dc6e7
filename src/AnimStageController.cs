using UnityEngine;

public class AnimStageController : MonoBehaviour
{
}
