// SKELETON
using UnityEngine;

public class QuestStatusDialog : MonoBehaviour
{
}
