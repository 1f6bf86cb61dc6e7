// SKELETON
using UnityEngine;

public class GameSettingsDialog : MonoBehaviour
{
}
