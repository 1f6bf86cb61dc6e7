using UnityEngine;

public class MarketMissionManager : MonoBehaviour
{
}
