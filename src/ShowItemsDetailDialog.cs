// SKELETON
using UnityEngine;

public class ShowItemsDetailDialog : MonoBehaviour
{
}
