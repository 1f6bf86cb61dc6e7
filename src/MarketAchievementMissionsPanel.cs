using UnityEngine;

public class MarketAchievementMissionsPanel : MonoBehaviour
{
}
