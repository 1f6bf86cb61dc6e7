using UnityEngine;

public class RandomMissionManager : MonoBehaviour
{
}
