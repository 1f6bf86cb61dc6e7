using UnityEngine;

public class BoostPurchaseDialog : MonoBehaviour
{
}
