// SKELETON
using UnityEngine;

public class EventBonusRewardDialog : MonoBehaviour
{
}
