using UnityEngine;

public class ShopFreeGiftItem : MonoBehaviour
{
}
