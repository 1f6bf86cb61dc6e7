using UnityEngine;

public class EarnRewards : MonoBehaviour
{
}
