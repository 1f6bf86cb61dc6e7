// SKELETON
using UnityEngine;

public class SeafarerScrollCell : MonoBehaviour
{
}
