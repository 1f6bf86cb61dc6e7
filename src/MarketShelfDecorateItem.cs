using UnityEngine;

public class MarketShelfDecorateItem : MonoBehaviour
{
}
