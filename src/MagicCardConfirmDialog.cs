using UnityEngine;

public class MagicCardConfirmDialog : MonoBehaviour
{
}
