using UnityEngine;

public class MagicCardCloseConfirmDialog : MonoBehaviour
{
}
