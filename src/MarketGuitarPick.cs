using UnityEngine;

public class MarketGuitarPick : MonoBehaviour
{
}
