using UnityEngine;

public class MarketDailyMissionsPanel : MonoBehaviour
{
}
