using UnityEngine;

public class BuyoutToaster_Small : MonoBehaviour
{
}
