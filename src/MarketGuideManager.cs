using UnityEngine;

public class MarketGuideManager : MonoBehaviour
{
}
