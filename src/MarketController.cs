using UnityEngine;

public class MarketController : MonoBehaviour
{
}
