using UnityEngine;

public class PremiumPurchaseConfirm : MonoBehaviour
{
}
