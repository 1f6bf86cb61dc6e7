using UnityEngine;

public class MarketTruckMove : MonoBehaviour
{
}
