using UnityEngine;

public class MarketHUDTweenManager : MonoBehaviour
{
}
