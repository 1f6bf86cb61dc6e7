using UnityEngine;

public class MarketMainMissionsPanel : MonoBehaviour
{
}
