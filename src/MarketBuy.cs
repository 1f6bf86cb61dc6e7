using UnityEngine;

public class MarketBuy : MonoBehaviour
{
}
