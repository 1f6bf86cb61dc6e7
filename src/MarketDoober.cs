using UnityEngine;

public class MarketDoober : MonoBehaviour
{
}
